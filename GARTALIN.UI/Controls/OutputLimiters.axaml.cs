/*
 * Avalonia user control whose constructor only calls InitializeComponent to build its XAML-defined
 * content.
 */
using System.CodeDom.Compiler;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace GARTALIN.UI.Controls
{
    public partial class OutputLimiters : UserControl
    {
        public OutputLimiters()
        {
            InitializeComponent();
        }
    }
}
