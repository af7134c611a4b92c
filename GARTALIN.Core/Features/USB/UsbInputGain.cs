/*
 * Reads and writes one channel's input gain over USB, keeping both the raw device value (Gain) and
 * its decibel form (GainDB). The raw value counts half-decibel steps down from +24 dB, and the two
 * private converters map between the forms. SetFeatureInfo derives a raw value from GainDB and
 * compares it with Gain to decide whether to send.
 */
using GARTALIN.Core.Services;
using GARTALIN.Helpers;
using Serilog;

namespace GARTALIN.Core.Features.USB;

public class UsbInputGain : IGainAndLevel
{
    public event FeatureEventHandler? OnFeatureChanged;

    private ICommunicationService _usb;
    protected int _position;

    public string Name => "Gain Level";
    public int Gain { get; set; }
    public double GainDB { get; set; }
    public double MaxGain { get; set; }
    public double MinGain { get; set; }

    public UsbInputGain(int position, ICommunicationService usb)
    {
        _position = position;
        _usb = usb;
        // These limits match the converter endpoints: raw 0 is 24 dB and raw 254 is -103 dB.
        MaxGain = 24;
        MinGain = -103;
    }

    public void ReadFeatureInfo()
    {
        if (!_usb.IsConnected()) { return; }

        short[] reply = new short[1];
        short[] value = new short[1] { (short)_position };
        if (_usb.SendMessageWithReply(DeviceProtocol.USB_GETINPUTGAIN, value, reply) != MessageStatus.Success)
        {
            ErrorManager.Report($"Failed to get input gain on channel {_position}");
            return;
        }
        Gain = reply[0];
        GainDB = ConvertToDB(Gain);
        Log.Information($"Reading Gain {_position} : Gain [{GainDB}dB]");
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }

    public void SetFeatureInfo(object? sender = null)
    {
        int guiUsbGain = ConvertToUsbGain(GainDB);
        // Nothing is sent when the converted value equals the last one read or sent. Gain is
        // updated only after a successful send, so a failed send is retried for the same dB.
        if (guiUsbGain == this.Gain) { return; }

        short[] value = new short[2] { (short)_position, (short)guiUsbGain };

        if (_usb.SendMessage(DeviceProtocol.USB_SETINPUTGAIN, value) != MessageStatus.Success)
        {
            ErrorManager.Report($"Failed to set input gain on channel {_position}");
            return;
        }
        this.Gain = guiUsbGain;
        Log.Information($"Setting Gain {_position} : Gain [{GainDB}dB] : USB value [0x{Gain:X}]");

        this.OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, sender));
    }

    /// <summary>
    /// Raw 48 gives 24 - 24 = 0 dB, and each raw step is 0.5 dB lower.
    /// </summary>
    private double ConvertToDB(int gain)
    {
        return 24.0 - (gain / 2.0);
    }

    /// <summary>
    /// Floor rounds a value between steps up to the louder step. For example, 23.7 dB gives
    /// floor(0.6) = 0, which is 24 dB, while GainDB keeps the unrounded value.
    /// </summary>
    private int ConvertToUsbGain(double gain)
    {
        return (int)Math.Floor((24.0 - gain) * 2.0);
    }
}
