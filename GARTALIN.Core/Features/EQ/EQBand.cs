using USB.Core;

namespace GARTALIN.Core.Features.EQ;

/// <summary>
///     Represents a single EQ band which is a part of
///     an <see cref="IFilter" /> (LPF, HPF, Crossover) or <see cref="IBiquadEqualiser" />.
/// </summary>
public class EQBand
{
    /// <summary>
    ///     Convert Dreamscreen biquad EQ types to our flat GARTALIN.Core types
    /// </summary>
    public static Dictionary<EQDreamType, EQType> DreamToEQType = new()
    {
        { EQDreamType._BIQUAD_FILTER_FLAT, EQType.Flat },
        { EQDreamType._BIQUAD_FILTER_LP2, EQType.LowPass },
        { EQDreamType._BIQUAD_FILTER_HP2, EQType.HighPass },
        { EQDreamType._BIQUAD_FILTER_BP2, EQType.BandPass },
        { EQDreamType._BIQUAD_FILTER_BS2, EQType.Notch },
        { EQDreamType._BIQUAD_FILTER_PEQ, EQType.Peak },
        { EQDreamType._BIQUAD_FILTER_PBS, EQType.Notch },
        { EQDreamType._BIQUAD_FILTER_LP1, EQType.LowPass1stOrder },
        { EQDreamType._BIQUAD_FILTER_HP1, EQType.HighPass1stOrder },
        // Second-order shelves and all-pass come before the first-order ones, so the reverse
        // lookup (UsbBand) sends the second-order type that Biquad draws.
        { EQDreamType._BIQUAD_FILTER_AP2, EQType.AllPass },
        { EQDreamType._BIQUAD_FILTER_LS2, EQType.LowShelf },
        { EQDreamType._BIQUAD_FILTER_HS2, EQType.HighShelf },
        { EQDreamType._BIQUAD_FILTER_LS1, EQType.LowShelf },
        { EQDreamType._BIQUAD_FILTER_HS1, EQType.HighShelf },
        { EQDreamType._BIQUAD_FILTER_AP1, EQType.AllPass }
    };

    /// <summary>
    ///     The <see cref="IEQBandHolder" /> that owns this selected EQ band
    /// </summary>
    private IEQBandHolder _parent;

    /// <summary>
    /// Band owned by a holder; UpdateEQ reports changes to that holder under this index.
    /// </summary>
    public EQBand(IEQBandHolder parent, int bandIndex)
    {
        _parent = parent;
        BandIndex = bandIndex;
    }

    /// <summary>
    ///     Instantiate a fully configured EQ band from a <see cref="UsbBand" />.
    /// </summary>
    /// <param name="usbband"></param>
    /// <param name="parent"></param>
    /// <param name="bandIndex"></param>
    public EQBand(UsbBand usbband, IEQBandHolder parent, int bandIndex)
    {
        // The band is marked enabled before parsing, and a Flat device type clears it.
        _parent = parent;
        BandIndex = bandIndex;
        Enabled = true;
        UpdateFromUsbBand(usbband);
    }

    /// <summary>
    ///     Instantiate a crossover/filter EQ band
    ///     Internal as this should insufficient to cover HP/LPF functionality.
    /// </summary>
    /// <param name="frequency"></param>
    internal EQBand(float frequency)
    {
        // No parent is set here, so UpdateEQ on these bands returns without effect.
        Type = EQType.Flat;
        Enabled = true;
        Frequency = frequency;
    }

    /// <summary>
    ///     Common instance of EQType, most filters and EQ will be this type.
    ///     Can be modified by the <see cref="UpdateFromUsbBand" />
    /// </summary>
    public EQType Type { get; set; } = EQType.Peak;

    /// <summary>
    ///     Index of this band within its parent
    /// </summary>
    public int BandIndex { get; set; }

    /// <summary>
    ///     Band enabled
    /// </summary>
    public bool Enabled { get; set; }


    /// <summary>
    ///     dB Gain
    /// </summary>
    public float Gain { get; set; }

    /// <summary>
    ///     Frequency in Hz
    /// </summary>
    public float Frequency { get; set; } = 1000;

    /// <summary>
    ///     Q Factor
    /// </summary>
    public float Q { get; set; } = 1f;


    /// <summary>
    ///     Delegate for when liked band parameters are updated
    ///     (For EQ views, dunno about the efficacy of this.)
    /// </summary>
    public Action<EQBand, object> OnEQBandChanged;

    /// <summary>
    /// Pushes this band to its parent and then notifies listeners. It does nothing at all when
    /// there is no parent.
    /// </summary>
    public void UpdateEQ(object sender)
    {
        if (_parent == null)
        {
            return;
        }

        // sender might be this
        // if enabled, but no eqtype, set to peak
        if (Enabled && Type == EQType.Flat)
        {
            Type = EQType.Peak;
        }

        _parent.UpdateEQ(sender, BandIndex);
        OnEQBandChanged?.Invoke(this, sender);
    }

    /// <summary>
    ///     Reset EQ band to dreamscreen default.
    /// </summary>
    public void ResetToDefaults()
    {
        // Disabling first keeps the Flat type through UpdateEQ, because only enabled Flat bands
        // are promoted to Peak.
        Enabled = false;
        Type = EQType.Flat;
        Frequency = 1000;
        Q = 1;
        Gain = 0;

        // Physical device update
        UpdateEQ(this);
    }

    public void UpdateFromUsbBand(UsbBand usbBand)
    {
        // Throws if the device reports a type missing from DreamToEQType.
        Type = DreamToEQType[usbBand.Type];

        // set enabled; a Flat band is disabled
        Enabled = Type != EQType.Flat;

        Frequency = usbBand.Frequency;
        Q = usbBand.Q;
        Gain = usbBand.Gain;
    }

    //
    // Helpers 
    //

    public static Biquad GetBiquadFromBand(EQBand band)
    {
        return new Biquad(band);
    }
}
