/*
 * Front panel test whose start and stop overrides only write a log line.
 */
using Serilog;

namespace GARTALIN.Core.Features.Demo;

public class DemoFrontPanelTest : FrontPanelTestBase
{
    protected override void _StartTest()
    {
        Log.Information("Starting Front Panel Test");
    }

    protected override void _StopTest()
    {
        Log.Information("Stopping Front Panel Test");
    }
}
