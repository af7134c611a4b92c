using Avalonia.Controls;
using GARTALIN.UI.ViewModels.Controls;

namespace GARTALIN.UI.Controls
{
    public partial class DipSwitch : UserControl
    {
        #region Constructor
        public DipSwitch()
        {
            // Each instance makes its own view model; the switches follow the unit and are shown
            // read-only, since they mirror the physical switches on the rear panel.
            this.DataContext = new DipSwitchViewModel();

            InitializeComponent();
        }
        #endregion
    }
}
