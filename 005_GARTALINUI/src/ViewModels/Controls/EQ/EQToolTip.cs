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
    public class EQToolTip : IChartTooltip<SkiaSharpDrawingContext>
    {
        /// <inheritdoc cref="IChartTooltip{TDrawingContext}.Show(IEnumerable{ChartPoint}, Chart{TDrawingContext})"/>
        public void Show(IEnumerable<ChartPoint> foundPoints, Chart<SkiaSharpDrawingContext> chart)
        {
        }

        /// <inheritdoc cref="IChartTooltip{TDrawingContext}.Hide(Chart{TDrawingContext})"/>
        public void Hide(Chart<SkiaSharpDrawingContext> chart)
        {
        }
    }
}
