using LiveChartsCore;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using System.Collections.Generic;

namespace GARTALIN.UI.ViewModels.Controls.EQ
{
    // The tooltip view
    public class EQToolTip : IChartTooltip
    {
        /// <inheritdoc cref="IChartTooltip.Show(IEnumerable{ChartPoint}, Chart)"/>
        public void Show(IEnumerable<ChartPoint> foundPoints, Chart chart)
        {
        }

        /// <inheritdoc cref="IChartTooltip.Hide(Chart)"/>
        public void Hide(Chart chart)
        {
        }
    }
}
