/*
 * Binds one EQ band to the editor. Every property reads from the band, with a fixed default when
 * none is bound. Every setter goes through UpdateProperty, which writes the band, raises the
 * property and asks the band to update, passing itself as sender. When the band reports a change,
 * the handler always re-raises Type, but it re-raises the other properties only if the change came
 * from elsewhere, so this view model's own edit is not echoed back to it.
 */
using GARTALIN.Core.Features.EQ;
using System;
using System.Collections.Generic;

namespace GARTALIN.UI.ViewModels.Controls.EQ;

public class EQBandViewModel : ViewModelBase
{
    /// <summary>
    /// One list for every band: the dialog's type box is shared by its tabs, and a new list on each
    /// tab switch kept the previous band's type selected and wrote it into an unused band.
    /// </summary>
    public List<EQType> Types => _types!;
    private static List<EQType>? _types;

    private EQBand? _band;
    public string Title => $"{BandIndex + 1}";

    public int BandIndex
    {
        get => _band?.BandIndex ?? -1;
        set => UpdateProperty<int>(value, nameof(BandIndex), (eq, v) => eq.BandIndex = v);
    }

    public bool IsEnabled
    {
        get => _band?.Enabled ?? false;
        set => UpdateProperty<bool>(value, nameof(IsEnabled), (eq, v) => eq.Enabled = v);
    }

    public EQType Type
    {
        // Defaults used without a band are AllPass, gain 0, frequency 1000 and Q 1; BandIndex is
        // -1, so Title reads "0".
        get => _band?.Type ?? EQType.AllPass;
        set => UpdateProperty(value, nameof(Type), (eq, v) => eq.Type = v);
    }

    public float Gain
    {
        get => _band?.Gain ?? 0;
        set => UpdateProperty(value, nameof(Gain), (eq, v) => eq.Gain = v);
    }

    public float Frequency
    {
        get => _band?.Frequency ?? 1000;
        set => UpdateProperty(value, nameof(Frequency), (eq, v) => eq.Frequency = v);
    }

    public float Q
    {
        get => _band?.Q ?? 1;
        set => UpdateProperty(value, nameof(Q), (eq, v) => eq.Q = v);
    }


    public EQBandViewModel()
    {
        // The list is built once and shared by every instance; whichever constructor runs first
        // creates it.
        _types ??= new List<EQType>()
        {
            EQType.AllPass,
            EQType.HighPass,
            EQType.HighShelf,
            EQType.LowPass,
            EQType.LowShelf,
            EQType.Notch,
            EQType.Peak,
            EQType.HighPass1stOrder
        };
    }

    private void UpdateProperty<T>(T newValue, string propertyName, Action<EQBand, T>? updateAction)
    {
        // With no band bound, setters neither store the value nor raise a notification.
        if(_band == null) return;

        updateAction?.Invoke(_band, newValue);
        RaisePropertyChanged(propertyName);
        _band.UpdateEQ(this);
    }

    public EQBandViewModel(EQBand band)
    {
        _types ??= new List<EQType>()
        {
            EQType.AllPass,
            EQType.HighPass,
            EQType.HighShelf,
            EQType.LowPass,
            EQType.LowShelf,
            EQType.Notch,
            EQType.Peak,
            EQType.HighPass1stOrder
        };

        _band = band;

        band.OnEQBandChanged += Band_OnEQBandChanged;
    }

    private void Band_OnEQBandChanged(EQBand band, object? sender)
    {
        RaisePropertyChanged(nameof(Type));

        // Type is raised before this check, so it refreshes even after this view model's own edit.
        if(sender != null && sender == this) return;
        RaisePropertyChanged(nameof(Gain));
        RaisePropertyChanged(nameof(Frequency));
        RaisePropertyChanged(nameof(Q));
        RaisePropertyChanged(nameof(IsEnabled));
    }

    public void OnBandReset()
    {
        if(_band == null) return;
        _band.ResetToDefaults();
    }
}
