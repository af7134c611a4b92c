/*
 * Reads the device's raw temperature word and exposes it both as volts and as degrees Celsius,
 * with PollingTimeMs set to 1000 ms. ReadFeatureInfo sends USB_GETTEMP with a one-word reply
 * buffer, converts that word through both helpers and then raises OnFeatureChanged. SetFeatureInfo
 * sends nothing and only logs a warning.
 */
using GARTALIN.Core.Services;
using GARTALIN.Helpers;
using Serilog;

namespace GARTALIN.Core.Features.USB;

/// <summary>
/// Polls the temperature once per second.
/// </summary>
public class UsbTemperatureMonitor : PollingFeature, ITemperatureMonitor
{
    private readonly ICommunicationService _usb;
    public override event FeatureEventHandler? OnFeatureChanged;

    public override string Name => "Temperature Monitor";
    public double Temperature { get; set; }
    public double TemperatureVolts { get; set; }
    public override int PollingTimeMs { get; set; } = 1000; // Update every second.

    public UsbTemperatureMonitor(ICommunicationService communication)
    {
        _usb = communication;
    }

    public override void ReadFeatureInfo()
    {
        // While disconnected the previous readings stay and no event is raised.
        if (!_usb.IsConnected()) { return; }

        short[] replyBuffer = new short[1];
        // On failure both properties keep their last values and no change event fires.
        if (_usb.SendMessageWithReply(DeviceProtocol.USB_GETTEMP, replyBuffer) != MessageStatus.Success)
        {
            ErrorManager.Report("Failed to get temperature settings.");
            return;
        }

        // Both values come from the same raw word, so they always agree with each other.
        this.TemperatureVolts = GetTemperatureVolts(replyBuffer[0]);
        this.Temperature = GetTemperatureCelsius(replyBuffer[0]);

        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }

    public override void SetFeatureInfo(object? sender = null)
    {
        Log.Warning("Cannot set temperature, it is readonly.");
    }


    private static double GetTemperatureVolts(short tempData)
    {
        // The raw value is scaled over 512 counts to 3.3 V. For example, 256 gives 1.65 V.
        return ((tempData / 512.0) * 3.3);
    }

    private static double GetTemperatureCelsius(short tempData)
    {
        // Celsius is volts times 30.303, so 1.65 V gives about 50 °C.
        return GetTemperatureVolts(tempData) * 30.303;
    }
}
