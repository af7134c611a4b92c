/*
 * View models for one input channel of the current device and for its high-pass filter.
 * InputChannelViewModel finds the InputChannel feature whose Position matches its location and
 * hands that channel's gain, phase/delay, EQ, high-pass and compressor features to child view
 * models. It also routes level monitor readings into the gain view. InputEQViewModel adds the
 * high-pass curve to the channel EQ graph and its sum, and InputHPFViewModel binds the filter's
 * enabled state and frequency, writing changes back with SetFeatureInfo.
 */
using GARTALIN.Core.Features;
using InputChannel = GARTALIN.Core.Features.InputChannel;
using GARTALIN.UI.ViewModels.Controls.EQ;
using System.Linq;
using System;
using GARTALIN.UI.Controls;
using GARTALIN.Controls.Dialogs;
using GARTALIN.UI.Helpers;
using GARTALIN.Controls.Helpers;
using GARTALIN.UI.ViewModels.Controls.Input;
using GARTALIN.Core;
using GARTALIN.Core.Features.Interfaces;
using GARTALIN.Core.Devices;
using LiveChartsCore.Defaults;
using ReactiveUI;

namespace GARTALIN.UI.ViewModels.Controls
{
    public class InputChannelViewModel : ViewModelBase
    {

        public string Title { get => _title; set => this.RaiseAndSetIfChanged(ref _title, value); }
        public int Location { get => _location; set => this.RaiseAndSetIfChanged(ref _location, value); }
        public double Level { get => _level; set => this.RaiseAndSetIfChanged(ref _level, value); }
        public PhaseDelayViewModel PhaseDelayVM { get => _phaseDelayVM; set => this.RaiseAndSetIfChanged(ref _phaseDelayVM, value); }
        public InputEQViewModel InputEQVM { get => _inputEQVM; set => this.RaiseAndSetIfChanged(ref _inputEQVM, value); }
        public InputGainViewModel InputGainVM { get => _inputGainVM; set => this.RaiseAndSetIfChanged(ref _inputGainVM, value); }
        public CompressorLimiterViewModel InputCompVM { get => _inputCompVM; set => this.RaiseAndSetIfChanged(ref _inputCompVM, value); }

        private string _title = "";
        private int _location = 0;
        private double _level = 0;
        private PhaseDelayViewModel _phaseDelayVM = new();
        private InputHPFViewModel _inputHPFVM = new();
        private InputEQViewModel _inputEQVM = new();
        private InputGainViewModel _inputGainVM = new();
        private CompressorLimiterViewModel _inputCompVM = new();

        private IDevice? _dev = null;
        private InputChannel? _channel;

        // required for re/designer
        public InputChannelViewModel() { _location = 0; _title = "Debug View"; }

        /// <summary>
        /// A call with no arguments binds to the parameterless constructor above, so this one runs
        /// only when a position is given; position 0 is titled "Input 1".
        /// </summary>
        public InputChannelViewModel(int position = 0)
        {
            _location = position;
            _title = $"Input {position + 1}";
            _dev = DeviceManager.Instance.CurrentDevice;
            // GetChannel must run before the Setup calls, which read _channel, and after _location
            // is set, because it matches on Location.
            GetChannel();
            SetupLevelMonitor();
            SetupInputGain();
            SetupDelayPhase();
            SetupEQ();
            SetupComp();
        }

        #region Compressor

        public void ShowInputCompressor()
        {
            IDialog dialog = DialogBuilder.Create(WindowManager.DialogManager)
                .SetViewModel(dialog => new LimiterDialog(dialog,_inputCompVM))
                .SetCanDissmissWithClick(true)
                .Build();
            WindowManager.DialogManager.TryShowDialog(dialog);
        }

        #endregion

        #region Dev Functions

        private void GetChannel()
        {
            if (_dev == null)
                return;

            // Leaves _channel null when no InputChannel has this position; the later setups then
            // pass null or return early.
            _channel = _dev.GetFeatures<InputChannel>().FirstOrDefault(ch => ch.Position == Location);
        }

        private void SetupLevelMonitor()
        {
            if (_dev == null)
                return;
            ILevelMonitors? lm = _dev.GetFeature<ILevelMonitors>();

            if (lm != null)
            {
                // The lambda parameter is the monitors instance passed by the event, and it
                // shadows the outer lm.
                lm.OnMonitorRead += (lm) =>
                {
                    InputGainVM.Level.Level = lm.InputChannelLevels[Location];
                };
            }
        }

        private void SetupInputGain()
        {
            if (_channel == null)
                return;

            InputGainVM.SetInputGain(_channel.InputGain,_channel.Position);
        }

        private void SetupDelayPhase()
        {
            PhaseDelayVM.SetDelayPhase(_channel?.DelayPhase);
            // PhaseDelayVM is passed to the gain view even when the channel or its DelayPhase is
            // null.
            InputGainVM.AddPhaseDelayModel(PhaseDelayVM);
        }

        private void SetupEQ()
        {
            InputEQVM.SetBiquadEqualiser(_channel?.EQ);
            InputEQVM.SetHPF(_channel?.HighPassFilter );
        }

        private void SetupComp()
        {
            InputCompVM.SetCompressorLimiter(_channel?.Compressor, false, Location);
        }

        #endregion

    }

    public class InputEQViewModel : ChannelEQViewModel
    {
        public InputHPFViewModel HPF { get; set; }

        private IHighPassFilter ? _hpf;
        private EQLineSeries ? _hpfLine;

        public InputEQViewModel() : base()
        {
        }

        #region HPF

        public void SetHPF(IHighPassFilter? hpf)
        {
            // With no filter, HPF stays unset and no curve is added to the graph.
            if (hpf == null) return;
            HPF = new();
            HPF.SetHPF(hpf);

            _hpf = hpf;

            _hpfLine = new(ControlColours.SKHPFColour, true);
            _hpfLine.LineSeries.ZIndex = -1;
            _graphViewModel.AddSeries(_hpfLine.LineSeries);

            // Subscribing before ReadFeatureInfo means a change event raised for that read reaches
            // HpfUpdated. HPF subscribes separately to the same filter for its own properties.
            _hpf.OnFeatureChanged += HpfUpdated;
            _hpf.ReadFeatureInfo();
        }

        private void HpfUpdated(object? sender, FeatureEventArgs e)
        {
            if (_hpf == null || _hpfLine == null)
                return;

            // A disabled filter hides its curve and keeps its old magnitudes, which
            // AddAdditionalMagnitudes then ignores.
            _hpfLine.LineSeries.IsVisible = _hpf.Enabled;

            if (_hpf.Enabled)
            {
                EQGraphConstants.GetMagnitudesFromEQBands(_hpfLine.Magnitudes, _hpf.Bands);
                _hpfLine.UpdateEQLine(_hpfLine.Magnitudes);
            }

            // Runs whether or not the filter is enabled, so the summed curve drops or regains the
            // high-pass part.
            UpdateEntireEQ();
        }

        #endregion

        //### Graph Functions ##

        protected override double AddAdditionalMagnitudes(double totalMag, int index)
        {
            if (_hpf != null && _hpf.Enabled)
                totalMag += index < _hpfLine?.Magnitudes.Count ? _hpfLine.Magnitudes[index] : 0;
            return totalMag;
        }

        //## Graph on Dialog ##

        public override void ShowEQDialog()
        {
            EQDialogViewModel vm = new ();
            // The dialog is given the same filter instance, which is null if SetHPF was never
            // called with a filter.
            vm.SetHPF(_hpf);
            OpenEQDialog(vm);
        }
    }

    public class InputHPFViewModel : ViewModelBase
    { 
        private IHighPassFilter? _hpf;

        // Access variables in here to update front-end UI.
        public bool IsEnabled { get => _hpf?.Enabled ?? false; 
            // Without a filter, IsEnabled reads false and setting it does nothing.
            set => this.UpdateHPF<bool>(value, (hpf, v) => hpf.Enabled = v); }
        /// <summary>
        /// Without a filter, Frequency reads 100 and setting it does nothing.
        /// </summary>
        public double Frequency { get => _hpf?.Frequency ?? 100;
            set 
            {
                if (_hpf == null)
                    return;

                // The raw value is stored and announced first; UpdateHPF then assigns it clamped
                // to 20 to 20000, so 25000 ends as 20000 before SetFeatureInfo sends it.
                _hpf.Frequency = value;
                this.RaisePropertyChanged(nameof(Frequency));
                this.UpdateHPF<double>(Math.Clamp(value, 20, 20000), (hpf,v) => hpf.Frequency = v); 
            } 
        }

        public void SetHPF(IHighPassFilter? hpf)
        {
            if (hpf == null) return;
            _hpf = hpf;
            // Change events from the filter raise PropertyChanged for both properties, so the view
            // re-reads them from the filter.
            _hpf.OnFeatureChanged += HPFUpdated;
            _hpf.ReadFeatureInfo();
        }

        // ### Change UI values when feature is changed (or loaded) ### 
        private void HPFUpdated(object? sender, FeatureEventArgs e) 
        {
            this.RaisePropertyChanged(nameof(IsEnabled));
            this.RaisePropertyChanged(nameof(Frequency));
        }

        // ### Update Features when UI is updated. ###
        private void UpdateHPF<T>(T newValue, Action<IHighPassFilter, T>? updateAction)
        {
            if (_hpf == null)
                return;

            updateAction?.Invoke(_hpf, newValue);
            // The whole view model is passed to SetFeatureInfo after the action has changed the
            // filter.
            _hpf.SetFeatureInfo(this);
        }



    }
}
