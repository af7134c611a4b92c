/*
 * Builds one OutputChannelViewModel for each OutputChannel feature of the current device, keyed by
 * the channel's position. In the designer it adds two placeholder channels for positions 0 and 1.
 */
using System.Collections.ObjectModel;
using Avalonia.Controls;
using GARTALIN.Core;
using GARTALIN.Core.Features;
using GARTALIN.UI.ViewModels.Controls;
using ReactiveUI;

namespace GARTALIN.UI.ViewModels.Panels;

public class OutputPanelViewModel : ViewModelBase
{
    public ObservableCollection<OutputChannelViewModel> OutputChannels { get; set; } = [];

    public OutputPanelViewModel()
    {
        if (Design.IsDesignMode)
        {
            OutputChannels.Add(new OutputChannelViewModel(0));
            OutputChannels.Add(new OutputChannelViewModel(1));
        }

        if (DeviceManager.Instance.CurrentDevice != null)
        {
            SetupOutputChannels();
        }
    }

    private void SetupOutputChannels()
    {
        // Cleared first, so the list holds only the device's channels; if the device returns no
        // features, the list stays empty.
        OutputChannels.Clear();
        var device = DeviceManager.Instance.CurrentDevice;
        if (device != null)
        {
            var outputChannels = device.GetFeatures<OutputChannel>();

            if (outputChannels == null)
            {
                return;
            }

            foreach (var outputChannel in outputChannels)
            {
                OutputChannels.Add(new OutputChannelViewModel(outputChannel.Position));
            }
        }
    }
}
