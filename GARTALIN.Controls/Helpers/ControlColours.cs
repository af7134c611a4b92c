using SkiaSharp;

namespace GARTALIN.Controls.Helpers;

/// <summary>
/// Colours for the SkiaSharp-drawn EQ graphs, matching the theme's palette.
/// </summary>
public static class ControlColours
{
    public static readonly SKColor SKText = new(0xFF, 0xFF, 0xFB);

    public static readonly SKColor SKGraphLines = new(0x46, 0x43, 0x4E);

    public static readonly SKColor SKGraphLinesDark = new(0x28, 0x28, 0x2E);

    public static readonly SKColor SKHPFColour = new(0xF1, 0x5A, 0x5E);

    public static readonly SKColor SKcrossoverColour = new(0x4F, 0xA3, 0xE0);

    /// <summary>
    /// One colour per EQ band; bands beyond the list reuse it from the start.
    /// </summary>
    public static readonly SKColor[] SKEQColours =
    [
        new(0xE4, 0x25, 0x28),
        new(0xF2, 0xA5, 0x3A),
        new(0xF5, 0xD9, 0x4B),
        new(0x6C, 0xC5, 0x5A),
        new(0x3E, 0xB8, 0xB0),
        new(0x4F, 0x7C, 0xE0),
        new(0x9B, 0x5D, 0xE0),
        new(0xE0, 0x5D, 0xB2),
    ];
}
