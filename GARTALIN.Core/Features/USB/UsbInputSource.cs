/*
 * Mirrors each device input's selected source in InputSource, and pushes only changed entries back
 * over USB. _lastSources records what the device last reported or accepted, and SetFeatureInfo
 * compares against it to skip unchanged inputs. Each message covers one input, and both directions
 * stop at the first failure without raising OnFeatureChanged.
 */
using GARTALIN.Core.Features.EQ;
using GARTALIN.Core.Services;
using GARTALIN.Helpers;
using Serilog;

namespace GARTALIN.Core.Features.USB;

public class UsbInputSource : IInputSource
{
    public event FeatureEventHandler? OnFeatureChanged;

    private int _numberOfInputs;
    private int[] _lastSources;

    private ICommunicationService _usb;

    public string Name => "Usb Input Source";
    public int[] InputSource { get; set; }

    public UsbInputSource(ICommunicationService usb, int numberOfInputs)
    {
        _usb = usb;
        _numberOfInputs = numberOfInputs;
        InputSource = new int[numberOfInputs];
        _lastSources = new int[numberOfInputs];
    }

    public void ReadFeatureInfo()
    {
        if (!_usb.IsConnected()) { return; }

        for (int i = 0; i < _numberOfInputs; i++)
        {
            // -1 marks a failed or disconnected read and is stored in both arrays. The loop stops
            // there, so later inputs keep their earlier values.
            InputSource[i] = GetInputSource(i);
            _lastSources[i] = InputSource[i];
            if (InputSource[i] == -1) { return; }
        }
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }

    private int GetInputSource(int location)
    {
        if (!_usb.IsConnected()) { return -1; }

        short[] who = new short[] { (short)location };
        short[] reply = new short[1];

        if (_usb.SendMessageWithReply(DeviceProtocol.USB_GETINPUTSOURCE, who, reply) != MessageStatus.Success)
        {
            ErrorManager.Report($"Failed to get input source at position {location}");
            return -1;
        }
        return reply[0];
    }

    private bool SetInputSource(int location)
    {
        if (!_usb.IsConnected()) { return false; }

        // The input index followed by its selected source, each narrowed to short.
        short[] set = new short[] { (short)location, (short)InputSource[location] };
        if (_usb.SendMessage(DeviceProtocol.USB_SETINPUTSOURCE, set) != MessageStatus.Success)
        {
            ErrorManager.Report($"Failed to set input source at {location}");
            return false;
        }
        return true;
    }

    public void SetFeatureInfo(object? sender = null)
    {
        if (!_usb.IsConnected()) { return; }
        for (int i = 0; i < _numberOfInputs; i++)
        {
            // _lastSources is updated after a successful send, so a failed entry is resent on
            // the next set.
            if (_lastSources[i] != InputSource[i])
            {
                if (!SetInputSource(i))
                {
                    return;
                }
                _lastSources[i] = InputSource[i];
            }
        }
        // Raised with this object as sender, ignoring the sender argument, and only after every
        // changed entry was sent.
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }
}
