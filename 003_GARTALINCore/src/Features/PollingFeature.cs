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
        // A non-null token source means a loop is already running, so a second start is ignored.
        if (_cts != null)
            return;
        _cts = new CancellationTokenSource();
        _pollingTask = Task.Run(async () =>
        {
            while (!_cts.Token.IsCancellationRequested)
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
            // Cleared on exit so StartPolling can start a fresh loop after a stop.
            _cts = null;
        }, _cts.Token);
    }


    public virtual void StopPolling()
    {
        // Only requests a stop; the loop exits after its current delay, not right away.
        _cts?.Cancel();
    }

    public virtual int PollingTimeMs { get; set; } = 1000;

}
