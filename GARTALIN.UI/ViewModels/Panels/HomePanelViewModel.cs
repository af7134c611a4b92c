/*
 * Backs the home panel, which shows the device's firmware version and one level meter per input
 * and output channel. The constructor adds two fixed meters per side and then, if a device is
 * connected, SetupLevelMonitors replaces them with one meter for each channel reported by the
 * device's ILevelMonitors feature. It also subscribes to that feature's OnMonitorRead event, which
 * copies each channel's latest level into the matching meter by index. OnDisconnectPressed clears
 * both collections and asks DeviceManager to disconnect.
 */
using System.Collections.ObjectModel;
using Avalonia.Controls;
using GARTALIN.Core;
using GARTALIN.Core.Devices;
using GARTALIN.Core.Features;
using GARTALIN.UI.Controls;
using GARTALIN.UI.Controls.EQ;
using GARTALIN.UI.Helpers;
using GARTALIN.UI.ViewModels.Controls;
using ReactiveUI;
using Serilog;

namespace GARTALIN.UI.ViewModels.Panels
{
    public class HomePanelViewModel : ViewModelBase
    {
        public string DeviceVersion
        {
            get => _deviceVersion;
            set => this.RaiseAndSetIfChanged(ref _deviceVersion, value);
        }
        private string _deviceVersion = "";

        public ObservableCollection<LevelMonitorViewModel> InputLevels { get; set; } =
            new ObservableCollection<LevelMonitorViewModel>();
        public ObservableCollection<LevelMonitorViewModel> OutputLevels { get; set; } =
            new ObservableCollection<LevelMonitorViewModel>();

        public HomePanelViewModel() : base()
        {
            // These fixed meters are constructed with a location, a level and an input flag; they
            // stay only when no device is connected, because SetupLevelMonitors clears them.
            InputLevels.Add(new LevelMonitorViewModel(0, -40.0, true));
            InputLevels.Add(new LevelMonitorViewModel(1, -20.0, true));

            OutputLevels.Add(new LevelMonitorViewModel(0, -20.0, false));
            OutputLevels.Add(new LevelMonitorViewModel(1, -60.0, false));

            DeviceVersion = DeviceManager.Instance.CurrentDevice?.GetVersion().ToString(3) ?? "No Device";

            if (DeviceManager.Instance.CurrentDevice != null)
            {
                SetupLevelMonitors();
            }
        }

        private void SetupLevelMonitors()
        {
            Log.Information($"[HP-VM] Setting up monitors");
            // Both collections are cleared first so the constructor's fixed meters do not remain
            // next to the device's channels.
            InputLevels.Clear();
            OutputLevels.Clear();
            var device = DeviceManager.Instance.CurrentDevice;
            if (device != null)
            {
                var levelMonitors = device.GetFeature<ILevelMonitors>();
                // If the device has no level-monitor feature, the collections stay empty and no
                // handler is attached.
                if (levelMonitors == null)
                    return;

                for(int i = 0; i < levelMonitors.InputChannelCount; ++i)
                {
                    // Each meter starts at -100.0 until the first monitor read, and its Location
                    // is the loop index i.
                    InputLevels.Add(new(i, -100.0, true));
                }

                for (int i = 0; i < levelMonitors.OutputChannelCount; ++i)
                {
                    OutputLevels.Add(new(i, -100.0, false));
                }

                // The handler indexes the level arrays by each meter's Location (0 to count-1), so
                // each array must hold at least as many entries as its channel count. Once
                // OnDisconnectPressed has cleared the collections, the loops find no meters to
                // update.
                levelMonitors.OnMonitorRead += (ILevelMonitors lm) =>
                {
                    foreach (var ch in InputLevels)
                    {
                        ch.Level = lm.InputChannelLevels[ch.Location];
                    }

                    foreach (var ch in OutputLevels)
                    {
                        ch.Level = lm.OutputChannelLevels[ch.Location];
                    }
                };

            }
        }

        public void OnDisconnectPressed()
        {
            Log.Information($"[HP-VM] Disconnecting device");
            InputLevels.Clear();
            OutputLevels.Clear();
            DeviceManager.Instance.TryDeviceDisconnect();
            // Resets the version text to the same fallback the constructor uses when there is no
            // device.
            DeviceVersion = "No Device";
        }
    }
}
