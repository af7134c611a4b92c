/*
 * User control whose constructor only loads its markup; unlike the input panel, it assigns no data
 * context in code.
 */
using System.Diagnostics.CodeAnalysis;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

using GARTALIN.Theme;
using GARTALIN.UI.ViewModels.Panels;

namespace GARTALIN.UI;
public partial class OutputPanel : UserControl
{
    public OutputPanel()
    {
        InitializeComponent();
    }
}
