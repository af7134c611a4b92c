/*
 * Avalonia control that creates its own view model as its data context.
 */
using Avalonia.Controls;
using GARTALIN.UI.ViewModels.Panels;

namespace GARTALIN.UI
{
    public partial class HomePanel : UserControl
    {
        public HomePanel()
        {
            // Set before the markup loads, so its bindings find the view model at once.
            this.DataContext = new HomePanelViewModel();
            InitializeComponent();
        }
    }
}
