#!/bin/sh
# Stand-in installer served by stubs/UpdateServer: it installs nothing, it only says it ran.
echo "GARTALIN-CTRL 1.4.0 stand-in installer: nothing to install."
