using Avalonia.Controls;

namespace GARTALIN.Controls.Dialogs;

/// <summary>
/// A framed content control; its look comes entirely from the theme's MainDialog style and theme.
/// </summary>
public class MainDialog : ContentControl
{
}
