/*
 * Polls the device for input and output levels and converts the raw words into level values, which
 * subscribers read through OnMonitorRead. Inputs come first in the reply, then outputs. Setting
 * only logs a warning.
 */
using GARTALIN.Core.Services;
using GARTALIN.Helpers;
using Serilog;

namespace GARTALIN.Core.Features.USB;
internal class UsbLevelMonitor : PollingFeature, ILevelMonitors
{
    private ICommunicationService _usb;

    public Action<ILevelMonitors>? OnMonitorRead { get; set; }

    public override int PollingTimeMs { get; set; } = 10;
    public override string Name => "Level Monitor";
    public int InputChannelCount { get; set; }
    public int OutputChannelCount { get; set; }

    public double[] InputChannelLevels { get; set; }
    public double[] OutputChannelLevels { get; set; }


    public UsbLevelMonitor(int inputChannelCount, int outputChannelCount, ICommunicationService usb)
    {
        InputChannelCount = inputChannelCount;
        OutputChannelCount = outputChannelCount;
        InputChannelLevels = new double[inputChannelCount];
        OutputChannelLevels = new double[outputChannelCount];
        _usb = usb;
    }


    public override void ReadFeatureInfo()
    {
        if (!_usb.IsConnected()) { return; }

        // Four reply words, so InputChannelCount plus OutputChannelCount must not exceed 4, or the
        // loops index past the buffer.
        short[] replyBuffer = new short[2 * 2];
        if (_usb.SendMessageWithReply(DeviceProtocol.USB_GETINOUTLEVELS, replyBuffer) != MessageStatus.Success)
        {
            ErrorManager.Report("Failed to get input / output levels");
            return;
        }
        // Raw 0 maps to negative infinity. Any other word has 58 subtracted, so raw 58 reads as 0
        // and raw 40 as -18.
        const int OFFSET = 58;

        for (int i = 0; i < InputChannelCount; i++)
        {
            InputChannelLevels[i] = replyBuffer[i] == 0 ? double.NegativeInfinity : (double)replyBuffer[i] - OFFSET;
        }

        for (int i = 0; i < OutputChannelCount; i++)
        {
            // Output i sits after all the inputs, at index InputChannelCount + i.
            OutputChannelLevels[i] = replyBuffer[i + InputChannelCount] == 0 ? double.NegativeInfinity : (double)replyBuffer[i + InputChannelCount] - OFFSET;
        }

        OnMonitorRead?.Invoke(this);
    }

    public override void SetFeatureInfo(object? sender = null)
    {
        Log.Warning("Cannot set dip-switches, they are readonly.");
    }
}
