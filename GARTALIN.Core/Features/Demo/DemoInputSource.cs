/*
 * Stores one input source value per input in memory; reads and sets log the first two entries and
 * raise OnFeatureChanged, always naming itself as sender.
 */
using Serilog;

namespace GARTALIN.Core.Features.Demo;

public class DemoInputSource(int numberOfInputs) : IInputSource
{
    public event FeatureEventHandler OnFeatureChanged;

    public string Name => "Demo Input Source";

    public int[] InputSource { get; set; } = new int[numberOfInputs];

    public void ReadFeatureInfo()
    {
        // Indexes 0 and 1 directly, so numberOfInputs must be at least 2.
        Log.Information($"[Input Source] Reading feature info: {InputSource[0]} : {InputSource[1]}");
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }

    public void SetFeatureInfo(object sender = null)
    {
        Log.Information($"[Input Source] Setting feature info: {InputSource[0]} : {InputSource[1]}");
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }
}
