/*
 * Holds one InputChannelViewModel for each InputChannel feature of the current device, keyed by
 * the channel's Position. In the designer, two entries at positions 0 and 1 are added so the
 * layout has data to show.
 */
using System.Collections.ObjectModel;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using GARTALIN.Controls.Dialogs;
using GARTALIN.Core;
using GARTALIN.Core.Devices;
using GARTALIN.Core.Features;
using InputChannel = GARTALIN.Core.Features.InputChannel;
using GARTALIN.UI.Controls;
using GARTALIN.UI.Controls.EQ;
using GARTALIN.UI.Helpers;
using GARTALIN.UI.ViewModels.Controls;
using ReactiveUI;

namespace GARTALIN.UI.ViewModels.Panels
{
    public class InputPanelViewModel : ViewModelBase
    {
        public ObservableCollection<InputChannelViewModel> InputChannels { get; set; } = new();

        public InputPanelViewModel() : base()
        {
            if (Design.IsDesignMode)
            {
                // In the designer, two entries are added so the view has something to lay out.
                InputChannels.Add(new(0));
                InputChannels.Add(new(1));
            }

            if (DeviceManager.Instance.CurrentDevice != null)
            {
                SetupInputChannels();
            }
        }

        private void SetupInputChannels()
        {
            // The list is cleared first, so after setup it holds only the device's channels.
            InputChannels.Clear();
            var device = DeviceManager.Instance.CurrentDevice;
            if (device != null)
            {
                var channels = device.GetFeatures<InputChannel>();
                // When GetFeatures returns null, the list stays empty.
                if (channels == null)
                    return;

                foreach (var channel in channels)
                {
                    InputChannels.Add(new InputChannelViewModel(channel.Position));
                }
            }
        }
    }
}
