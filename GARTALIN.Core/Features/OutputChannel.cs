/*
 * Holds the feature objects that make up one numbered output channel, filled in through the nested
 * Builder rather than a constructor. The Builder creates the channel at once. Each Set call
 * assigns one feature and returns the same Builder so calls can be chained, and Build hands back
 * that same instance. Features never set stay null, and setters called after Build still change
 * the channel already returned.
 */
using GARTALIN.Core.Services;

namespace GARTALIN.Core.Features
{
    public class OutputChannel : IFeature
    {
        protected readonly ICommunicationService _usb;
        public event FeatureEventHandler? OnFeatureChanged;
        public string Name { get; private set; }
        public int Position { get; private set; }
        public ICrossover Crossover { get; private set; }
        public IBiquadEqualiser EQ { get; private set; }
        public IDelayPhase DelayPhase { get; private set; }
        public ILimiterMode LimiterMode { get; private set; }
        public ICompressorLimiter PeakLimiter { get; private set; }
        public ICompressorLimiter RMSLimiter { get; private set; }
        public IGainAndLevel OutputGain { get; private set; }
        /// <summary>
        /// Private, so a channel can only be made by Builder; the name comes from the position,
        /// e.g. position 3 gives "Output Channel 3".
        /// </summary>
        private OutputChannel(ICommunicationService communication, int position)
        {
            _usb = communication;
            Position = position;
            Name = $"Output Channel {Position}";
        }

        public void ReadFeatureInfo()
        {
        }
        public void SetFeatureInfo(object? sender = null)
        {
        }

        public class Builder
        {
            public Builder(ICommunicationService communication, int position)
            {
                // The channel exists from the moment the Builder is made, so the OutputChannel
                // property exposes a partly built object before Build is called.
                OutputChannel = new OutputChannel(communication, position);
            }

            public OutputChannel OutputChannel { get; }

            public Builder SetCrossover(ICrossover crossover)
            {
                OutputChannel.Crossover = crossover;
                return this;
            }

            public Builder SetEQ(IBiquadEqualiser eq)
            {
                OutputChannel.EQ = eq;
                return this;
            }

            public Builder SetDelayPhase(IDelayPhase delayPhase)
            {
                OutputChannel.DelayPhase = delayPhase;
                return this;
            }

            public Builder SetLimiterMode(ILimiterMode limiterMode)
            {
                OutputChannel.LimiterMode = limiterMode;
                return this;
            }

            public Builder SetPeakLimiter(ICompressorLimiter peakLimiter)
            {
                OutputChannel.PeakLimiter = peakLimiter;
                return this;
            }

            public Builder SetRMSLimiter(ICompressorLimiter rmsLimiter)
            {
                OutputChannel.RMSLimiter = rmsLimiter;
                return this;
            }

            public Builder SetOutputGain(IGainAndLevel outputGain)
            {
                OutputChannel.OutputGain = outputGain;
                return this;
            }

            /// <summary>
            /// Returns the instance made in the constructor rather than a copy; calling Build twice
            /// gives the same object.
            /// </summary>
            public OutputChannel Build()
            {
                return OutputChannel;
            }
        }
    }
}
