/*
 * Pairs a feature with a sender object for feature-change notifications.
 */
namespace GARTALIN.Core.Features
{
    public class FeatureEventArgs
    {
        public IFeature Feature { get; set; }
        public object Sender { get; set; }
        public FeatureEventArgs(IFeature feature, object sender)
        {
            Feature = feature;
            Sender = sender;
        }
    }
}
