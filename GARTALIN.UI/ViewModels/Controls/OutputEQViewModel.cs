using GARTALIN.Core.Features;
using GARTALIN.UI.ViewModels.Controls.EQ;

namespace GARTALIN.UI.ViewModels.Controls;

/// <summary>
/// ViewModel for controlling Biquad EQ info for an Output.
/// </summary>
public class OutputEQViewModel : ChannelEQViewModel
{
    /// <summary>
    /// Device Crossover feature.
    /// </summary>
    private ICrossover? _crossover;

    /// <summary>
    /// Crossover LineSeries for EQ Graph.
    /// </summary>
    private EQLineSeries? _crossoverLine;

    /// <summary>
    /// Gets or sets the Crossover ViewModel.
    /// </summary>
    public CrossoverViewModel? CrossoverVM { get; set; }

    /// <summary>
    /// Updates the Crossover data.
    /// </summary>
    /// <param name="crossover">Current device crossover.</param>
    public void SetCrossover(ICrossover? crossover)
    {
        if (crossover is null)
        {
            return;
        }

        // A fresh CrossoverViewModel is made on every call, and the new one also subscribes to the
        // crossover.
        CrossoverVM = new();
        CrossoverVM.SetCrossover(crossover);

        _crossover = crossover;
        _crossoverLine = new(GARTALIN.Controls.Helpers.ControlColours.SKcrossoverColour, true);

        // A negative ZIndex draws the crossover line behind the other EQ lines.
        _crossoverLine.LineSeries.ZIndex = -1;

        // Add our series
        _graphViewModel.AddSeries(_crossoverLine.LineSeries);

        _crossover.OnFeatureChanged += CrossoverUpdated;
        _crossover.ReadFeatureInfo();
    }

    /// <summary>
    /// Crossover Updated Event Handler.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event args.</param>
    private void CrossoverUpdated(object? sender, FeatureEventArgs e)
    {
        if (_crossover is null || _crossoverLine is null)
        {
            return;
        }

        // The line is hidden when the crossover is disabled, and its magnitudes are left stale
        // until the crossover is enabled again.
        _crossoverLine.LineSeries.IsVisible = _crossover.Enabled;

        // Calculate graph values
        if (_crossover.Enabled)
        {
            EQGraphConstants.GetMagnitudesFromEQBands(_crossoverLine.Magnitudes, _crossover.Bands);

            // Update the UI
            _crossoverLine.UpdateEQLine(_crossoverLine.Magnitudes);
        }

        UpdateEntireEQ();
    }

    /// <inheritdoc/>
    protected override double AddAdditionalMagnitudes(double totalMag, int index)
    {
        if (_crossover is not null && _crossover.Enabled)
        {
            // When _crossoverLine is null the comparison is false, so 0 is added and the list is
            // never read.
            totalMag += index < _crossoverLine?.Magnitudes.Count ? _crossoverLine.Magnitudes[index] : 0;
        }

        return totalMag;
    }

    /// <summary>
    /// Shows the EQ dialog.
    /// </summary>
    public override void ShowEQDialog()
    {
        // The dialog is given only the crossover feature; the EQ is not passed.
        var eqVM = new EQDialogViewModel();
        eqVM.SetCrossover(_crossover);        
        OpenEQDialog(eqVM);
    }
}
