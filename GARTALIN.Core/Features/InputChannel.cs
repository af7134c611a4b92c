/*
 * Groups one input channel's processing components: gain, high-pass filter, delay/phase, EQ and
 * compressor. Only the nested Builder creates instances. It makes the channel up front and fills
 * each component through chained setters. The channel's own ReadFeatureInfo and SetFeatureInfo do
 * nothing.
 */
using GARTALIN.Core.Services;

namespace GARTALIN.Core.Features
{
    public class InputChannel : IFeature
    {
        protected readonly ICommunicationService _usb;
        public event FeatureEventHandler? OnFeatureChanged;
        public string Name { get; private set; }
        public int Position { get; private set; }

        public IGainAndLevel InputGain { get; private set; }
        public IHighPassFilter HighPassFilter { get; private set; }
        public IDelayPhase DelayPhase { get; private set; }
        public IBiquadEqualiser EQ { get; private set; }
        public ICompressorLimiter Compressor { get; private set; }


        private InputChannel(ICommunicationService communication, int position)
        {
            _usb = communication;
            Position = position;
            // For position 2 the name is "Input Channel 2".
            Name = $"Input Channel {Position}";
        }

        public void ReadFeatureInfo()
        {
        }

        public void SetFeatureInfo(object? sender = null)
        {
        }

        /// <summary>
        /// The channel exists as soon as the builder does, and any setter left uncalled leaves that
        /// component null.
        /// </summary>
        public class Builder(ICommunicationService communication, int position)
        {
            public InputChannel InputChannel { get; } = new(communication, position);
            public Builder SetInputGain(IGainAndLevel inputGain)
            {
                InputChannel.InputGain = inputGain;
                return this;
            }
            public Builder SetHighPassFilter(IHighPassFilter highPassFilter)
            {
                InputChannel.HighPassFilter = highPassFilter;
                return this;
            }
            public Builder SetDelayPhase(IDelayPhase delayPhase)
            {
                InputChannel.DelayPhase = delayPhase;
                return this;
            }
            public Builder SetEQ(IBiquadEqualiser eq)
            {
                InputChannel.EQ = eq;
                return this;
            }
            public Builder SetCompressor(ICompressorLimiter compressor)
            {
                InputChannel.Compressor = compressor;
                return this;
            }
            public InputChannel Build()
            {
                // Returns the same instance every time, so setters called after Build still change
                // a channel already handed out.
                return InputChannel;
            }
        }
    }
}
