using System.Linq;
using USB.Core;

namespace GARTALIN.Core.Features.EQ;

/// <summary>
///     Specific to biquad equaliser, contains datatypes for setting the hardware.
/// </summary>
public struct UsbBand
{
    /// <summary>
    ///     Frequency in Hz
    /// </summary>
    public float Frequency;

    public float Gain;
    public float Q;


    /// <summary>
    ///     The biquad equaliser enum type, parsed from <see cref="UsbDreamEqualiserFrame" />.
    /// </summary>
    public EQDreamType Type;

    /// <summary>
    /// Expects at least seven shorts: the type, then frequency, Q and gain, each as a pair of
    /// shorts.
    /// </summary>
    public void ParseUsbBand(short[] usbData)
    {
        Type = (EQDreamType)usbData[0];
        Frequency = Common.ConvertDwordFloatToFloat(usbData[1], usbData[2]);

        Q = Common.ConvertDwordFloatToFloat(usbData[3], usbData[4]);

        // nan q happens
        if (!float.IsFinite(Q))
        {
            Q = 1;
        }

        Gain = Common.ConvertDwordFloatToFloat(usbData[5], usbData[6]);
    }

    /// <summary>
    /// Produces the same seven-short layout that ParseUsbBand reads.
    /// </summary>
    public short[] GetUsbData()
    {
        return
        [
            (short)Type,
            Common.ConvertFloatToDwordFloat(Frequency)[0],
            Common.ConvertFloatToDwordFloat(Frequency)[1],
            Common.ConvertFloatToDwordFloat(Q)[0],
            Common.ConvertFloatToDwordFloat(Q)[1],
            Common.ConvertFloatToDwordFloat(Gain)[0],
            Common.ConvertFloatToDwordFloat(Gain)[1]
        ];
    }

    public static short[] GetUsbDataFromEQBand(EQBand band)
    {
        UsbBand usbBand = new();

        // Several device types map to the same EQType (Notch, AllPass, LowShelf, HighShelf). The
        // reverse lookup takes whichever entry enumeration yields first (the second-order type),
        // and an unmapped type gives the enum's default value.
        usbBand.Type = EQBand.DreamToEQType.FirstOrDefault(kv => kv.Value == band.Type).Key;

        // Disabled bands are always sent as Flat, whatever their type.
        if (!band.Enabled)
        {
            usbBand.Type = EQDreamType._BIQUAD_FILTER_FLAT;
        }

        usbBand.Frequency = band.Frequency;
        usbBand.Q = band.Q;
        usbBand.Gain = band.Gain;

        return usbBand.GetUsbData();
    }
}
