/*
 * Presents the device's eight DIP switches as a list of SingleSwitch items. The constructor
 * creates the items first, because UpdateSwitchNames and UpdateSwitches index into Switches. It
 * then fills in localised names and, when the current device has an IDipSwitches feature, the
 * on/off states. Later feature changes refresh the states, and language changes refresh the names.
 */
using GARTALIN.Core.Devices;
using GARTALIN.Core.Features;
using GARTALIN.Core;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using GARTALIN.Localisation;

namespace GARTALIN.UI.ViewModels.Controls
{
    /// <summary>
    /// One switch row: its on/off state, its 1-based number and its localised label.
    /// </summary>
    public class SingleSwitch : ReactiveUI.ReactiveObject
    {
        private bool _isEnabled;
        private int _index;
        private string _name = "";

        public bool IsEnabled { get => _isEnabled; set => this.RaiseAndSetIfChanged(ref _isEnabled, value); }
        public int Index { get => _index; set => this.RaiseAndSetIfChanged(ref _index, value); }
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }
    }

    class DipSwitchViewModel : ViewModelBase
    {
        public ObservableCollection<SingleSwitch> Switches { get; set; } = [];

        private const int _switchCount = 8;

        /// <summary>
        /// Localisation keys for switches 1 to 8, in order; the array needs at least _switchCount
        /// entries because UpdateSwitchNames reads indexes 0 to 7.
        /// </summary>
        public string[] dipNames = ["DIPSW_ZONE1_HILO","DIPSW_ZONE1_LIMITER","DIPSW_ZONE2_HILO","DIPSW_ZONE2_LIMITER","DIPSW_POWERSAVINGMODE","DIPSW_FRONTPANELLOCK","DIPSW_INPUTROUTING","DIPSW_NA"];

        public DipSwitchViewModel() 
        {
            for (int i = 0; i < _switchCount; i++)
            {
                // Index is 1-based, so the first item shows 1 and the last shows 8.
                SingleSwitch sw = new ()
                {
                    Index = i + 1
                };
                Switches.Add(sw);
            }
            UpdateSwitchNames();
            IDevice? dev = DeviceManager.Instance.CurrentDevice;
            if (dev != null)
            {
                IDipSwitches? dips = dev.GetFeature<IDipSwitches>();
                if (dips != null)
                {
                    UpdateSwitches(dips);
                    dips.OnFeatureChanged += OnDipSwitchesChanged;
                }
            }
            // Subscribed even when there is no device, so the labels follow language changes in
            // every case.
            Localiser.OnLanguageChanged += UpdateSwitchNames;
        }

        /// <summary>
        /// Updates the switch names.
        /// </summary>
        private void UpdateSwitchNames()
        {
            for (int i = 0; i < _switchCount; i++)
            {
                Switches[i].Name = Localiser.Instance[dipNames[i]];
            }
        }

        /// <summary>
        /// Invokes when the dipswitches have changed.
        /// </summary>
        /// <param name="sender">The object that invoked the method.</param>
        /// <param name="e">The feature event's arguments.</param>
        private void OnDipSwitchesChanged(object? sender, FeatureEventArgs e)
        {
            // The switch source is taken from the event arguments' Sender, not from the sender
            // parameter.
            if (e.Sender is IDipSwitches dipSwitches)
                UpdateSwitches(dipSwitches);
        }

        /// <summary>
        /// Updates the switches to shaow the current dip switch states.
        /// </summary>
        /// <param name="dipSwitches">The dip switch instance.</param>
        private void UpdateSwitches(IDipSwitches dipSwitches)
        {
            // GetDipState must return at least eight values; item i takes dips[i], so dips[0]
            // drives the item numbered 1.
            bool[] dips = dipSwitches.GetDipState();
            for (int i = 0; i < _switchCount; i++)
                Switches[i].IsEnabled = dips[i];
        }
    }
}
