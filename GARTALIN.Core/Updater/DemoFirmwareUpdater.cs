/*
 * Simulates an update without reading the file: progress goes from 0 to 0.99 in 100 steps about
 * 100 ms apart, then completion is raised.
 */
namespace GARTALIN.Core.Updater
{
    public class DemoFirmwareUpdater : FirmwareUpdaterBase, IFirmwareUpdater
    {
        protected override void StartUpdate(string filePath)
        {
            RunUpdate();
        }

        /// <summary>
        /// Because this is async void, StartUpdate returns at once, and one args object is reused
        /// for every step.
        /// </summary>
        private async void RunUpdate()
        {
            var progress = new FirmwareProgressEventArgs(this)
            {
                ProgressAmount = 0.0f
            };
            await Task.Delay(100);
            for(int i = 0; i < 100; i++)
            {
                progress.ProgressAmount = i / 100.0f;
                ProgressChanged(progress);
                await Task.Delay(100);
            }
            UpdateCompleted(new(this));
        }
    }
}
