using LiveChartsCore;
using LiveChartsCore.Drawing;
using LiveChartsCore.Geo;
using LiveChartsCore.Kernel;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView.Painting.Effects;
using GARTALIN.Controls.Helpers;
using System.Runtime.CompilerServices;

namespace GARTALIN.UI.ViewModels.Controls.EQ;

/// <summary>
/// The draw margin frame class.
/// </summary>
public class DrawMarginFrameRounded : CoreDrawMarginFrame<RoundedRectangleGeometry>
{
}
