/*
 * Reads and writes one channel's limiter mode over USB, and for position 0 also the power-saving
 * flag. Each value travels as one word, where nonzero means true. Reading stops at the first
 * failed request without raising OnFeatureChanged. Setting reports each failure and carries on, so
 * the event fires even when a send failed.
 */
using GARTALIN.Core.Services;
using GARTALIN.Helpers;

namespace GARTALIN.Core.Features.USB;

public class UsbLimiterMode : ILimiterMode
{
    private ICommunicationService _usb;
    private int _position;

    public event FeatureEventHandler? OnFeatureChanged;
    public string Name => "Limiter Mode";
    public bool Mode { get; set; }
    public bool PowerSavingEnabled { get; set; }

    public UsbLimiterMode(int position, ICommunicationService usb)
    {
        _position = position;
        _usb = usb;
    }

    public void ReadFeatureInfo()
    {
        if (!_usb.IsConnected()) { return; }

        short[] who = new short[] { (short)_position };
        short[] replyBuffer = new short[1];
        if (_usb.SendMessageWithReply(DeviceProtocol.USB_GETOUTLIMITMODE, who, replyBuffer) != MessageStatus.Success) 
        {
            // A failed read is reported and returned from, so the zeroed buffer is not parsed.
            ErrorManager.Report(new MZDeviceException($"Failed to get Limiter Mode for channel {_position}"));
            return;
        }

        // Mode is assigned before the power-saving read, so a failure there leaves Mode updated
        // while PowerSavingEnabled keeps its old value.
        Mode = replyBuffer[0] != 0;
        if (_position == 0) // DREAM only supports for first instance.
        {
            replyBuffer = new short[1];
            if (_usb.SendMessageWithReply(DeviceProtocol.USB_GETPOWERSHARING, replyBuffer) != MessageStatus.Success)
            {
                ErrorManager.Report(new MZDeviceException($"Failed to get Limiter Mode Power Saving for channel."));
                return;
            }
            PowerSavingEnabled = replyBuffer[0] != 0;
        }

        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }

    public void SetFeatureInfo(object? sender = null)
    {
        if (!_usb.IsConnected()) { return; }

        // Position, then 1 or 0 for the mode.
        short[] value = new short[2] { (short)_position, Mode ? (short)1: (short)0 };
        if (_usb.SendMessage(DeviceProtocol.USB_SETOUTLIMITMODE, value) != MessageStatus.Success)
        {
            // Reported only as a warning, and the power-saving send below still runs.
            ErrorManager.Report(new MZDeviceException($"Failed to set Limiter Mode for channel {_position}"), ErrorSeverity.Warning);
        }
        if (_position == 0) // DREAM only supports for first instance.
        {
            // This message carries no position, only the flag.
            value = new short[1] { PowerSavingEnabled ? (short)1 : (short)0 };
            if (_usb.SendMessage(DeviceProtocol.USB_SETPOWERSHARING, value) != MessageStatus.Success)
            {
                ErrorManager.Report(new MZDeviceException($"Failed to set Limiter Mode Power Saving for channel."));
            }
        }

        // Fires whether or not the sends above succeeded.
        this.OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, sender));
    }
}
