/*
 * Shows one channel's equaliser as a single summed response curve, and lets the user switch it on
 * or off or open the full band editor. Binding an equaliser subscribes to its change event. Each
 * change re-raises IsEnabled, recomputes the band magnitudes only while the equaliser is enabled,
 * and redraws the curve through UpdateEntireEQ. That method's AddAdditionalMagnitudes hook lets
 * subclasses add further responses at each point.
 */
using LiveChartsCore.SkiaSharpView;
using GARTALIN.Controls.Dialogs;
using GARTALIN.Controls.Helpers;
using GARTALIN.Core;
using GARTALIN.Core.Features;
using GARTALIN.UI.Controls.EQ;
using GARTALIN.UI.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace GARTALIN.UI.ViewModels.Controls.EQ;

public abstract class ChannelEQViewModel : ViewModelBase
{
    public virtual bool IsEnabled
    {
        get { return _eq?.Enabled ?? false; }
        // The setter raises no change notification itself; IsEnabled is re-raised from
        // UserEQUpdated when the equaliser reports a change.
        set { UpdateEQEnabled(value); }
    }

    public EQGraphViewModel GraphViewModel { get => _graphViewModel; set => RaiseAndSetIfChanged(ref _graphViewModel, value); }

    protected IBiquadEqualiser? _eq;
    protected EQLineSeries _totalEQLine;

    protected EQGraphViewModel _graphViewModel = new EQGraphViewModel();

    protected List<double> _userMagnitudes = new List<double>();

    protected ChannelEQViewModel()
    {
        _totalEQLine = new EQLineSeries(ControlColours.SKText, false);
        _graphViewModel.AddSeries(_totalEQLine.LineSeries);
    }

    public virtual void SetBiquadEqualiser(IBiquadEqualiser eq)
    {
        if (eq == null) return;
        _eq = eq;
        // Subscribing before ReadFeatureInfo means any change event raised by the read already
        // reaches UserEQUpdated.
        _eq.OnFeatureChanged += UserEQUpdated;
        _eq.ReadFeatureInfo();
    }

    protected void UserEQUpdated(object? sender, FeatureEventArgs e)
    {
        RaisePropertyChanged(nameof(IsEnabled));
        if (_eq == null) return;

        if (_eq.Enabled)
        {
            EQGraphConstants.GetMagnitudesFromEQBands(_userMagnitudes, _eq.Bands);
        }
        UpdateEntireEQ();
    }

    protected virtual void UpdateEntireEQ()
    {
        // The curve's point count sets the length. A disabled or unbound equaliser adds 0 at every
        // point, and so does any point beyond _userMagnitudes: with 3 stored values and 5 points,
        // the last two start at 0 before the hook runs.
        int count = _totalEQLine.Points.Count;
        List<double> total = new double[count].ToList();

        for (int i = 0; i < count; i++)
        {
            double t = 0;
            if (_eq != null && _eq.Enabled)
            {
                t = i < _userMagnitudes.Count ? _userMagnitudes[i] : 0;
            }

            total[i] = AddAdditionalMagnitudes(t, i);
        }
        _totalEQLine.UpdateEQLine(total);
    }

    protected virtual double AddAdditionalMagnitudes(double totalMag, int index)
    {
        return totalMag;
    }

    public virtual void ShowEQDialog()
    {
        EQDialogViewModel eqvm = new EQDialogViewModel();
        OpenEQDialog(eqvm);
    }

    protected virtual void OpenEQDialog(EQDialogViewModel eqvm)
    {
        // If _eq is null, the dialog's SetBiquadEqualiser returns at once and the dialog lists no
        // bands.
        eqvm.SetBiquadEqualiser(_eq);

        var dialog = DialogBuilder.Create(WindowManager.DialogManager)
            .SetViewModel(dialog => new EQDialog(dialog, eqvm))
            .SetCanDissmissWithClick(true)
            .Build();

        WindowManager.DialogManager.TryShowDialog(dialog);
    }

    protected void UpdateEQEnabled(bool value)
    {
        if (_eq == null) return;

        _eq.Enabled = value;
        _eq.SetFeatureInfo(this);
    }
}
