/*
 * Backs the full equaliser editor: a tab view model and a coloured curve for each band, drag
 * handles on the graph, optional high-pass and crossover curves, and a total curve. Each source
 * caches its magnitudes per point, and UpdateEntireUserEQ rebuilds the total from those caches
 * after any change. Tabs and handles share the selected band index: only the selected band's own
 * curve is shown, and a selection made on either side updates the other. SetHPF and SetCrossover
 * draw at once, and they rebuild the total only once an equaliser is bound.
 */
using LiveChartsCore.SkiaSharpView;
using GARTALIN.Controls.Helpers;
using GARTALIN.Core;
using GARTALIN.Core.Features;
using GARTALIN.Core.Features.EQ;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GARTALIN.UI.ViewModels.Controls.EQ;

public class EQDialogViewModel : ViewModelBase
{
    public ObservableCollection<EQBandViewModel> Bands { get; set; } = new ObservableCollection<EQBandViewModel>();

    private IHighPassFilter _hpf;
    private ICrossover _crossover;
    private IBiquadEqualiser? _eq;

    private EQLineSeries _totalEQLine;
    private EQLineSeries _hpfLine;
    private EQLineSeries _crossoverLine;
    private EQHandles _handles;

    public EQGraphViewModel GraphViewModel { get => _graphViewModel; set => RaiseAndSetIfChanged(ref _graphViewModel, value); }

    private EQGraphViewModel _graphViewModel = new EQGraphViewModel();
    private int _selectedBandIndex = -1;
    public int SelectedBandIndex { get => _selectedBandIndex; set { RaiseAndSetIfChanged(ref _selectedBandIndex, value); UpdateSelectedBandIndex(); } }

    private int _lastBandIndex = -1;

    private List<EQLineSeries> _userEQbands = new List<EQLineSeries>();

    private List<double> _hpfMagnitudes = new List<double>();
    private List<double> _crossoverMagnitudes = new List<double>();
    private List<double> _userTotalMagnitudes = new List<double>();
    private List<List<double>> _userMagnitudes = new List<List<double>>();

    public EQDialogViewModel()
    {
        _totalEQLine = new EQLineSeries(ControlColours.SKText, false);
        _totalEQLine.SetLineSeriesVisible(true);
        _graphViewModel.AddSeries(_totalEQLine.LineSeries);
    }

    public void SetHPF(IHighPassFilter hpf)
    {
        if (hpf == null) return;
        _hpf = hpf;
        _hpfLine = new EQLineSeries(ControlColours.SKHPFColour, true);
        _hpfLine.LineSeries.ZIndex = -1;
        _graphViewModel.AddSeries(_hpfLine.LineSeries);

        // Calling the handler directly draws the current state now; later changes arrive through
        // the event.
        HpfUpdated(this, new FeatureEventArgs(_hpf, this));

        _hpf.OnFeatureChanged += HpfUpdated;
    }

    public void SetCrossover(ICrossover crossover)
    {
        if (crossover == null) return;
        _crossover = crossover;
        _crossoverLine = new EQLineSeries(ControlColours.SKcrossoverColour, true);
        _crossoverLine.LineSeries.ZIndex = -1;
        _graphViewModel.AddSeries(_crossoverLine.LineSeries);
        CrossoverUpdated(this, new FeatureEventArgs(_crossover, this));

        _crossover.OnFeatureChanged += CrossoverUpdated;
    }

    private void HpfUpdated(object? sender, FeatureEventArgs e)
    {
        if (_hpf == null || _hpfLine == null) return;
        // When disabled, the line is hidden but _hpfMagnitudes keeps its last values; the total
        // skips them because it checks Enabled itself.
        _hpfLine.SetLineSeriesVisible(_hpf.Enabled);
        if (_hpf.Enabled)
        {
            EQGraphConstants.GetMagnitudesFromEQBands(_hpfMagnitudes, _hpf.Bands);
            _hpfLine.UpdateEQLine(_hpfMagnitudes);
        }
        if (_eq != null) UpdateEntireUserEQ();
    }

    private void CrossoverUpdated(object? sender, FeatureEventArgs e)
    {
        if (_crossover == null || _crossoverLine == null) return;
        _crossoverLine.SetLineSeriesVisible(_crossover.Enabled);

        if (_crossover.Enabled)
        {
            EQGraphConstants.GetMagnitudesFromEQBands(_crossoverMagnitudes, _crossover.Bands);
            _crossoverLine.UpdateEQLine(_crossoverMagnitudes);
        }
        if (_eq != null) UpdateEntireUserEQ();
    }

    public void SetBiquadEqualiser(IBiquadEqualiser eq)
    {
        if (eq == null) return;
        _eq = eq;
        Bands.Clear();

        // Each slot starts as one shared empty list, which SetUserBandEQLine in the loop below
        // replaces with that band's own list.
        _userMagnitudes = Enumerable.Repeat(new List<double>(), eq.Bands.Count).ToList();

        foreach (var band in eq.Bands)
        {
            Bands.Add(new EQBandViewModel(band));
            // Colours wrap by band index: with 4 colours, band 5 uses colour 1.
            int colorIndex = band.BandIndex % ControlColours.SKEQColours.Length;
            EQLineSeries userBand = new EQLineSeries(ControlColours.SKEQColours[colorIndex], true);
            userBand.LineSeries.ZIndex = -1;
            _graphViewModel.AddSeries(userBand.LineSeries);
            _userEQbands.Add(userBand);

            SetUserBandEQLine(band.BandIndex);
        }

        _handles = new EQHandles(_eq);
        // A selection change on the handles moves SelectedBandIndex, which shows that band's
        // curve.
        _handles.OnHandleIndexChanged += HandleSelectionUpdated;
        _graphViewModel.AddHandles(_handles);

        UpdateEntireUserEQ();
        _eq.OnFeatureChanged += UserEQUpdated;
    }

    private void HandleSelectionUpdated(int index)
    {
        // Skipping equal indices avoids re-entering UpdateSelectedBandIndex, which itself passes
        // the selection back to the handles.
        if (index != SelectedBandIndex) SelectedBandIndex = index;
    }

    private void UserEQUpdated(object? sender, FeatureEventArgs? e)
    {
        // Every band's curve is recalculated, so a change to a band that is not selected is drawn too.
        if (_eq == null || SelectedBandIndex == -1) return;
        // While the equaliser is disabled, the band curves and the total keep their last drawn
        // values.
        if(_eq.Enabled)
        {
            foreach (EQBand band in _eq.Bands)
                SetUserBandEQLine(band.BandIndex);
            UpdateEntireUserEQ();
        }
    }

    private void SetUserBandEQLine(int bandIndex)
    {
        // BandIndex is used as a position in eq.Bands, _userEQbands and _userMagnitudes.
        // SetBiquadEqualiser fills these in band order, so they line up while each band's index
        // equals its position.
        EQBand? band = _eq?.Bands[bandIndex];
        if (band == null) return;

        List<double> magnitudes = EQGraphConstants.GetMagnitudeFromSingleEQBand(band);
        // A band's own curve is visible only when that band is both enabled and selected, but its
        // magnitudes are stored for the total either way.
        _userEQbands[bandIndex].SetLineSeriesVisible(band.Enabled && bandIndex == SelectedBandIndex);
        _userEQbands[bandIndex].UpdateEQLine(magnitudes);
        _userMagnitudes[bandIndex] = magnitudes;
    }

    private void UpdateSelectedBandIndex()
    {

        // Re-selecting the same band changes nothing, and a selection of -1 also returns here,
        // leaving the last shown curve as it is.
        if (_lastBandIndex == SelectedBandIndex) return;
        if (_eq == null || SelectedBandIndex == -1) return;

        if (_lastBandIndex != -1)
            _userEQbands[_lastBandIndex].SetLineSeriesVisible(false);

        _lastBandIndex = SelectedBandIndex;

        _handles?.ChangedSelectedHandle(SelectedBandIndex);
        // Show the desired EQ line
        _userEQbands[SelectedBandIndex].SetLineSeriesVisible(_eq.Bands[SelectedBandIndex].Enabled);
    }

    private void UpdateEntireUserEQ()
    {
        // The length comes from the first band's magnitudes, and each source adds its value point
        // by point. A point where the bands sum to 3, the high-pass gives -2 and the crossover -1
        // ends at 0.
        _userTotalMagnitudes = new double[_userMagnitudes[0].Count].ToList();

        foreach (List<double> magArr in _userMagnitudes)
        {
            for (int i = 0; i < _userTotalMagnitudes.Count; i++)
            {
                _userTotalMagnitudes[i] += i < magArr.Count ? magArr[i] : 0;
            }
        }

        if (_hpf != null && _hpf.Enabled)
        {
            for (int i = 0; i < _hpfMagnitudes.Count; i++)
            {
                _userTotalMagnitudes[i] += i < _hpfMagnitudes.Count ? _hpfMagnitudes[i] : 0;
            }
        }

        if (_crossover != null && _crossover.Enabled)
        {
            for (int i = 0; i < _crossoverMagnitudes.Count; i++)
            {
                _userTotalMagnitudes[i] += i < _crossoverMagnitudes.Count ? _crossoverMagnitudes[i] : 0;
            }
        }

        _totalEQLine.UpdateEQLine(_userTotalMagnitudes);   
    }

    public void ResetEQ()
    {
        if(_eq == null) return;

        foreach (EQBand band in _eq.Bands)
        {
            // Each band is reset and its curve recomputed directly, and the total is rebuilt once
            // after the loop.
            band.ResetToDefaults();
            SetUserBandEQLine(band.BandIndex);
        }

        UpdateEntireUserEQ();
    }
}
