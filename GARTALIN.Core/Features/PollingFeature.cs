using GARTALIN.Core;
using GARTALIN.Core.Features;
using GARTALIN.Core.Services;
using GARTALIN.Helpers;
using Serilog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GARTALIN.Core.Features;

/// <summary>
/// Base for features that re-read device state on a background loop.
/// </summary>
public abstract class PollingFeature : IPollingFeature
{
    public abstract string Name { get; }
    public abstract void ReadFeatureInfo();
    public abstract void SetFeatureInfo(object sender = null);

    public virtual event FeatureEventHandler OnFeatureChanged;

    protected CancellationTokenSource _cts;
    protected Task _pollingTask;


    public virtual void StartPolling()
    {
        // A loop that is running and not asked to stop means a second start is ignored; after a
        // stop, or a loop ended by an exception, a fresh loop starts.
        if (_cts is { IsCancellationRequested: false } && _pollingTask is { IsCompleted: false })
            return;
        _cts = new CancellationTokenSource();
        var token = _cts.Token;
        _pollingTask = Task.Run(async () =>
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    // Only MZDeviceException is caught and reported; any other exception ends the
                    // loop task.
                    ReadFeatureInfo();
                }
                catch (MZDeviceException ex)
                {
                    ErrorManager.Report(ex, $"Polling Task Failed {Name}", ErrorSeverity.Info);
                }
                // The delay is read on every pass, so changing PollingTimeMs takes effect on the
                // next wait.
                await Task.Delay(PollingTimeMs);
            }
        }, token);
    }


    public virtual void StopPolling()
    {
        // Only requests a stop; the loop exits after its current delay, not right away.
        _cts?.Cancel();
    }

    public virtual int PollingTimeMs { get; set; } = 1000;

}
