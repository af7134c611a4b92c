/*
 * Template for firmware updaters. A path is validated when set and again when the update starts.
 * An invalid path raises OnUpdateFailed with a FirmwareUpdateException instead of throwing, and
 * only a valid one reaches the subclass's StartUpdate(string). Subclasses report through
 * ProgressChanged, UpdateCompleted and UpdateFailed.
 */
namespace GARTALIN.Core.Updater
{
    public class FirmwareUpdateException(string message) : Exception(message)
    {
    }

    public abstract class FirmwareUpdaterBase : IFirmwareUpdater
    {
        protected string _updatePath = "";

        public event FirmwareProgressEventHandler? OnProgressChanged;
        public event FirmwareUpdateEventHandler? OnUpdateCompleted;
        public event FirmwareFailedEventHandler? OnUpdateFailed;

        protected virtual void ProgressChanged(FirmwareProgressEventArgs e)
        {
            OnProgressChanged?.Invoke(this, e);
        }

        protected virtual void UpdateCompleted(FirmwareUpdateEventArgs e)
        {
            OnUpdateCompleted?.Invoke(this, e);
        }

        protected virtual void UpdateFailed(FirmwareFailedEventArgs e)
        {
            OnUpdateFailed?.Invoke(this, e);
        }

        public virtual void SetUpdateFilePath(string path)
        {
            if (!IsValidUpdatePath(path))
            {
                var error = new FirmwareUpdateException("Invalid firmware file: " + path);
                // Here and in StartUpdate, path errors go straight to the event rather than
                // through UpdateFailed, so an override of that hook doesn't see them; the earlier
                // path is kept.
                OnUpdateFailed?.Invoke(this, new FirmwareFailedEventArgs(this) { Error = error });
                return;
            }

            _updatePath = path;
        }

        public virtual void StartUpdate()
        {
            // Checked again because the file may have gone since it was set; with no path set, the
            // empty default fails here.
            if (!IsValidUpdatePath(_updatePath))
            {
                var error = new FirmwareUpdateException("Invalid firmware file: " + _updatePath);
                OnUpdateFailed?.Invoke(this, new FirmwareFailedEventArgs(this) { Error = error });
                return;
            }
            
            StartUpdate(_updatePath);
        }

        protected abstract void StartUpdate(string filePath);

        /// <summary>
        /// Needs a non-blank rooted path to an existing file ending in .bin in any case, so a
        /// relative "fw.bin" fails even if present; any exception counts as invalid.
        /// </summary>
        private static bool IsValidUpdatePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return false;
            try
            {
                // Ensure the path is absolute
                if (!Path.IsPathRooted(path))
                    return false;

                // Require the .bin file extension
                if (Path.GetExtension(path)?.ToLowerInvariant() != ".bin")
                    return false;

                // Check that the file exists
                return File.Exists(path);
            }
            catch
            {
                return false;
            }
        }
    }
}
