using GARTALIN.Core;
using GARTALIN.Core.Features;

namespace GARTALIN.UI.ViewModels.Controls;

/// <summary>
/// ViewModel for the temperature monitor control.
/// </summary>
public class TemperatureMonitorViewModel : ViewModelBase
{
    /// <summary>
    /// Temperature monitor.
    /// </summary>
    private string _temperature = "24.0C";

    /// <summary>
    /// Gets or sets the temperature string display.
    /// </summary>
    public string Temperature
    {
        get => _temperature;
        set => this.RaiseAndSetIfChanged(ref _temperature, value);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TemperatureMonitorViewModel"/> class.
    /// </summary>
    public TemperatureMonitorViewModel()
    {
        if (DeviceManager.Instance.CurrentDevice is not null)
        {
            // Without a device at construction time the temperature stays at its default text and
            // no monitor is added.
            SetupTempMonitoring();
        }
    }

    /// <summary>
    /// Sets up our Temperture Monitoring.
    /// </summary>
    private void SetupTempMonitoring()
    {
        var device = DeviceManager.Instance.CurrentDevice;
        if (device is not null)
        {
            var tempMonitor = device.GetFeature<ITemperatureMonitor>();
            if (tempMonitor is null)
            {
                return;
            }

            // The handler is added before the read is started, so a reply that comes back at once
            // is not missed.
            tempMonitor.OnFeatureChanged += (sender, args) =>
            {
                if (args.Feature is ITemperatureMonitor monitor)
                {
                    // The value is shown with one decimal place, for example 23.45 shows as
                    // "23.5C" or "23.4C".
                    Temperature = monitor.Temperature.ToString("F1") + "C";
                }
            };
            tempMonitor.ReadFeatureInfo();
        }
    }
}
