/*
 * Simulates a delay and phase control that only logs. The constructor picks a random delay, turns
 * phase and enabled on and logs the starting state; ReadFeatureInfo and SetFeatureInfo log the
 * current values and never raise OnFeatureChanged.
 */
using Serilog;

namespace GARTALIN.Core.Features.Demo;

public class DemoDelayPhase : IDelayPhase
{
    private readonly Random _random = new();
    private int _position;

    public DemoDelayPhase(int position)
    {
        _position = position;
        // The upper bound is exclusive, so Time falls between 0 and 13439.
        Time = _random.Next(0, 13440);
        Phase = true;
        Enabled = true;
        Log.Information($"Initial Delay Phase {_position} : Delay [{Time}], Enabled [{Enabled}], Phase [{Phase}]");
    }

    public event FeatureEventHandler OnFeatureChanged;
    public string Name => "Delay Phase Control";
    public bool Enabled { get; set; }

    public int Time { get; set; }

    public bool Phase { get; set; }

    public void ReadFeatureInfo()
    {
        Log.Information($"Reading Delay Phase {_position} : Delay [{Time}], Enabled [{Enabled}], Phase [{Phase}]");
    }

    public void SetFeatureInfo(object sender = null)
    {
        Log.Information($"Setting Delay Phase {_position} : Delay [{Time}], Enabled [{Enabled}], Phase [{Phase}]");
    }
}
