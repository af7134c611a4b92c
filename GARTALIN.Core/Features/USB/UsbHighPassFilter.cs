/*
 * Holds a device's input high-pass filter as two high-pass bands that share one frequency, and
 * moves them over USB as a single packet. ReadFeatureInfo fetches the reply. ParseUsbData then
 * forces each band to second-order high-pass with Q 0.707 and zero gain, copies it into Bands, and
 * takes Frequency from band 0. SetFeatureInfo reverses this: it copies Frequency into both bands,
 * forces Q again, and sends both bands with the position and enable flag. OnFeatureChanged fires
 * only after a successful transfer.
 */
using GARTALIN.Core.Features.EQ;
using GARTALIN.Core.Services;
using GARTALIN.Helpers;
using Serilog;

namespace GARTALIN.Core.Features.USB;

public class UsbHighPassFilter : IHighPassFilter, IEQBandHolder
{
    /// <summary>
    /// One enable word followed by two seven-word bands: 1 + 2*7 = 15.
    /// </summary>
    private static readonly int _usbPacketLength = 15;

    private short _usb_enable;
    private readonly UsbBand[] _usb_bands = new UsbBand[2];
    private ICommunicationService _usb;
    private int _position;

    public event FeatureEventHandler? OnFeatureChanged;
    public string Name => "HPF";
    public bool Enabled { get; set; }
    public double Frequency { get; set; }
    public List<EQBand> Bands { get; set; }

    public UsbHighPassFilter(int position, ICommunicationService usb)
    {
        _usb = usb;
        _position = position;
        Frequency = 100;

        // Band 0 starts enabled and band 1 disabled, both at the same 100 Hz as Frequency.
        this.Bands = new List<EQBand>()
        {
            new(this, 0)
            {
                Frequency = 100, Type = EQType.HighPass, Gain = 0.0f, Q = 0.7f, Enabled = true
            },
            new(this, 1)
            {
                Frequency = 100, Type = EQType.HighPass, Gain = 0.0f, Q = 0.7f, Enabled = false
            }
        };
    }

    /// <summary>
    /// Only logs; nothing is sent to the device here.
    /// </summary>
    public void UpdateEQ(object sender, int bandIndex)
    {
        Log.Information($"Updating HPF {_position} : Band [{bandIndex}] --> Sender {sender}");
    }

    public void ReadFeatureInfo()
    {
        if (!_usb.IsConnected())
        {
            return;
        }

        short[] data = new short[] { (short)_position };
        short[] reply = new short[_usbPacketLength];

        if (_usb.SendMessageWithReply(DeviceProtocol.USB_GETEQ_INPUTHPF, data, reply) != MessageStatus.Success)
        {
            ErrorManager.Report($"Failed to get HPF settings at position: {_position}");
            return;
        }
        ParseUsbData(reply);
        Log.Information($"Reading HPF {_position} : Enabled [{Enabled}], Frequency [{Frequency}Hz]");
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }

    private void ParseUsbData(short[] reply)
    {
        // Any other length changes nothing, but ReadFeatureInfo always passes a 15-word buffer.
        if (reply.Length != _usbPacketLength)
        {
            return;
        }

        int totalIndex = 0;
        _usb_enable = reply[totalIndex++]; // enable
        for (int bandIndex = 0; bandIndex < 2; bandIndex++)
        {
            // totalIndex starts at 1 because word 0 is the enable flag, so band 0 reads words 1-7
            // and band 1 reads words 8-14.
            _usb_bands[bandIndex].ParseUsbBand(reply[totalIndex..(totalIndex + 7)]);
            totalIndex += 7;

            // Below forces the type / gain / Q to be at the correct values for filter to work.
            if (_usb_bands[bandIndex].Type != EQDreamType._BIQUAD_FILTER_HP2)
            {
                _usb_bands[bandIndex].Type = EQDreamType._BIQUAD_FILTER_HP2;
            }
            if (_usb_bands[bandIndex].Q < 0.1f)
            {
                _usb_bands[bandIndex].Q = 0.707f;
            }
            if (_usb_bands[bandIndex].Gain != 0)
            {
                _usb_bands[bandIndex].Gain = 0;
            }

            // The corrections above change only the local copy and are not written back to the
            // device. Bands Q is then forced to 0.707 even after a valid reported value.
            Bands[bandIndex].UpdateFromUsbBand(_usb_bands[bandIndex]);
            Bands[bandIndex].Q = 0.707f;
        }

        Enabled =  _usb_enable != 0;
        Frequency = Bands[0].Frequency; // Two bands are the same so just pick the first one
    }

    public void SetFeatureInfo(object? sender = null)
    {
        Log.Information($"Setting HPF {_position} : Enabled [{Enabled}], Frequency [{Frequency}Hz]");

        Bands[0].Q = 0.707f; // Force Q to 0.707 for HPF, otherwise it won't work
        Bands[1].Q = 0.707f; // Force Q to 0.707 for HPF, otherwise it won't work

        Bands[0].Frequency = (float)Frequency;
        Bands[1].Frequency = (float)Frequency;

        short[] band0Data = UsbBand.GetUsbDataFromEQBand(Bands[0]);
        short[] band1Data = UsbBand.GetUsbDataFromEQBand(Bands[1]);

        // A two-word header, position then enable flag, comes ahead of the two encoded bands.
        short[] value = new short[1 + 1];
        value[0] = (short)_position;
        value[1] = Enabled ? (short)1 : (short)0;

        value = value.Concat(band0Data).Concat(band1Data).ToArray();

        if (_usb.SendMessage(DeviceProtocol.USB_SETEQ_INPUTHPF, value) != MessageStatus.Success)
        {
            ErrorManager.Report($"Failed to set HPF for channel {_position}");
            return;
        }
        // The caller's sender is passed on, whereas ReadFeatureInfo names this object as the
        // source.
        this.OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, sender));
    }
}
