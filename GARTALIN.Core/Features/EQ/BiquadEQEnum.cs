/*
 * Declares three sets of numeric codes: band shapes in EQType, filter codes in EQDreamType, and
 * crossover slopes in CrossOverType. The two filter enums number the same shapes differently, for
 * example Peak is 1 but _BIQUAD_FILTER_PEQ is 5. A plain cast between them therefore gives the
 * wrong filter.
 */
namespace GARTALIN.Core.Features.EQ;

public enum EQType
{
    Flat = 0,
    Peak = 1,
    HighShelf = 2,
    LowShelf = 3,
    HighPass = 4,
    LowPass = 5,
    BandPass = 6,
    Notch = 7,
    AllPass = 8,
    LowPass1stOrder = 9,
    HighPass1stOrder = 10,
}

public enum EQDreamType
{
    _BIQUAD_FILTER_FLAT = 0,
    _BIQUAD_FILTER_LP2 = 1,
    _BIQUAD_FILTER_HP2 = 2,
    _BIQUAD_FILTER_BP2 = 3,
    _BIQUAD_FILTER_BS2 = 4,
    _BIQUAD_FILTER_PEQ = 5,
    _BIQUAD_FILTER_PBS = 6,
    _BIQUAD_FILTER_LP1 = 7,
    _BIQUAD_FILTER_HP1 = 8,
    _BIQUAD_FILTER_LS1 = 9,
    _BIQUAD_FILTER_HS1 = 10,
    _BIQUAD_FILTER_AP1 = 11,
    _BIQUAD_FILTER_AP2 = 12,
    _BIQUAD_FILTER_LS2 = 13,
    _BIQUAD_FILTER_HS2 = 14,
    /// <summary>
    /// One past the last filter code, so it is not itself a filter.
    /// </summary>
    _BIQUAD_FILTER_MAX = 15
}

/// <summary>
/// Codes run contiguously from 0x00 to 0x0F, with None as zero.
/// </summary>
public enum CrossOverType
{
    None = 0x00,
    BW6 = 0x01,
    BW12 = 0x02,
    BW18 = 0x03,
    BW24 = 0x04,
    BW36 = 0x05,
    BW48 = 0x06,
    BS12 = 0x07,
    BS18 = 0x08,
    BS24 = 0x09,
    BS36 = 0x0A,
    BS48 = 0x0B,
    LR12 = 0x0C,
    LR24 = 0x0D,
    LR36 = 0x0E,
    LR48 = 0x0F,
}
