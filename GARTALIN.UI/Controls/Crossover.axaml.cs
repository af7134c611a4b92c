/*
 * Declares the Crossover user control, whose constructor builds its content from the associated
 * markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using GARTALIN.Controls;
using ReactiveUI;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace GARTALIN.UI.Controls {
    /// <summary>
    /// Interaction logic for Crossover.axaml
    /// </summary>
    public partial class Crossover : UserControl {
        public Crossover() {
            // Runs first so the child controls defined in markup exist before any code uses them.
            InitializeComponent();
        }
    }
}
