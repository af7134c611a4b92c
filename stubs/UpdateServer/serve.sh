#!/bin/sh
# Stand-in for the GARTALIN update web server (and the about pages), which can't be had here.
# Serves the static files in www/ on 127.0.0.1 only: versions.json (software list), firmware.json
# (firmware list), the files they name under windows/, mac/ and firmware/ (their real MD5s are in the
# lists), and the about pages contact/, privacy/, terms/, eula/.
# Usage: stubs/UpdateServer/serve.sh [port]   (default 8765, the GARTALIN_UPDATE_URL default)
exec python3 -m http.server "${1:-8765}" --bind 127.0.0.1 --directory "$(dirname "$0")/www"
