using System.CodeDom.Compiler;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace GARTALIN.UI.Controls
{
    public class OutputLimiters : UserControl
    {
        public OutputLimiters()
        {
            InitializeComponent();
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.2.3.0")]
        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml)
            {
                Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
            }
        }
    }
}
