using Avalonia.Controls;
using GARTALIN.UI.ViewModels.Controls;

namespace GARTALIN.UI.Controls
{
    public partial class TemperatureMonitor : UserControl
    {
        #region Constructor
        public TemperatureMonitor()
        {
            // Each instance makes its own view model, which follows the current device's
            // temperature monitor.
            this.DataContext = new TemperatureMonitorViewModel();

            InitializeComponent();
        }
        #endregion
    }
}
