using GARTALIN.Core.Devices;
using GARTALIN.Core.Features;
using GARTALIN.Core;
using GARTALIN.UI.Helpers;
using ReactiveUI;
using GARTALIN.Localisation;

namespace GARTALIN.UI.ViewModels.Controls
{
    public class DipSwitchDisplayViewModel : ViewModelBase
    {
        /// <summary>
        /// Whether or not output 1 has High Z / High V mode on
        /// </summary>
        public string Output1Mode { get => _output1mode; set => this.RaiseAndSetIfChanged(ref _output1mode, value); }
        /// <summary>
        /// Whether or not output 2 has High Z / High V mode on
        /// </summary>
        public string Output2Mode { get => _output2mode; set => this.RaiseAndSetIfChanged(ref _output2mode, value); }
        /// <summary>
        /// Whether or not power saving mode is on
        /// </summary>
        public string PowerSavingMode { get => _powerSavingMode; set => this.RaiseAndSetIfChanged(ref _powerSavingMode, value); }
        /// <summary>
        /// Whether or not the front panel is locked
        /// </summary>
        public string FrontPanelLock { get => _frontPanelLock; set => this.RaiseAndSetIfChanged(ref _frontPanelLock, value); }
        /// <summary>
        /// Whether or not the input routing is set to 1:1 or 12:all
        /// </summary>
        public string InputRouting { get => _inputRouting; set => this.RaiseAndSetIfChanged(ref _inputRouting, value); }

        private string _output1mode = "HiZ 70V";
        private string _output2mode = "4 Ohm";
        private string _powerSavingMode = "Disabled";
        private string _frontPanelLock = "Enabled";
        private string _inputRouting = "1 : 1";

        public string[] _outputModes = ["DIPSW_LO_8OHM", "DIPSW_LO_4OHM", "DIPSW_HI_100V", "DIPSW_HI_70V"];

        /// <summary>
        /// With no device, nothing subscribes, so the display keeps its built-in default strings
        /// and never follows language changes.
        /// </summary>
        public DipSwitchDisplayViewModel () 
        {
            IDevice? dev = DeviceManager.Instance.CurrentDevice;
            if (dev != null)
            {
                IDipSwitches ? dips = dev.GetFeature<IDipSwitches>();
                if (dips != null)
                {
                    UpdateDisplay(dips);
                    dips.OnFeatureChanged += OnDipSwitchesChanged;
                }
                Localiser.OnLanguageChanged += UpdateSwitchNames;
            }
        }

        private void UpdateSwitchNames()
        {
            IDevice? dev = DeviceManager.Instance.CurrentDevice;
            if (dev != null)
            {
                IDipSwitches? dips = dev.GetFeature<IDipSwitches>();
                if (dips != null)
                {
                    UpdateDisplay(dips);
                }
            }
        }

        /// <summary>
        /// Handles the event when the dip switches feature changes.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event arguments.</param>
        private void OnDipSwitchesChanged(object? sender, FeatureEventArgs e)
        {
            if (sender is IDipSwitches dipSwitches)
                UpdateDisplay(dipSwitches);
        }

        /// <summary>
        /// Updates the display properties based on the current state of the dip switches.
        /// </summary>
        /// <param name="dipSwitches">The dip switches feature.</param>
        public void UpdateDisplay(IDipSwitches dipSwitches)
        {
            // The language is reloaded before every lookup, including on each switch change.
            Localiser.Instance.LoadLanguage();

            // Builds a 0-3 index into _outputModes from two switches: the amp bit is worth 2, the
            // limiter bit 1. Example: amp on and limiter off gives 2, the 100V entry; both on
            // gives 3, the 70V entry.
            int ind = dipSwitches.AmpConfig[0] ? 2 : 0;
            ind |= dipSwitches.LimiterConfig[0] ? 1 : 0;
            // The order of _outputModes must match this bit encoding.
            Output1Mode = Localiser.Instance[_outputModes[ind]];

            // Output 2 uses the second element of each array in the same way, so both arrays need
            // at least two entries.
            ind = dipSwitches.AmpConfig[1] ? 2 : 0;
            ind |= dipSwitches.LimiterConfig[1] ? 1 : 0;
            Output2Mode = Localiser.Instance[_outputModes[ind]];

            PowerSavingMode = dipSwitches.PowerSavingMode ? Localiser.Instance["DIPSW_ON"] : Localiser.Instance["DIPSW_OFF"];
            FrontPanelLock = dipSwitches.FrontPanelLocal ? Localiser.Instance["DIPSW_ON"] : Localiser.Instance["DIPSW_OFF"];
            InputRouting = dipSwitches.InputRoute ? Localiser.Instance["DIPSW_12ALL"] : Localiser.Instance["DIPSW_121"];
        }
    }
}
