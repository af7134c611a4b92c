/*
 * An Avalonia user control that gives itself a fresh view model as data context, then loads its
 * markup.
 */
using Avalonia.Controls;
using GARTALIN.UI.ViewModels.Controls;

namespace GARTALIN.UI.Controls
{
    public partial class DipSwitchDisplay : UserControl
    {
        #region Constructor
        public DipSwitchDisplay()
        {
            // Each instance creates its own view model, assigned before the markup loads.
            this.DataContext = new DipSwitchDisplayViewModel();

            InitializeComponent();
        }
        #endregion
    }
}
