/*
 * Provides a XAML markup extension that turns a resource key into a one-way reflection binding on
 * the shared Localiser's string indexer. When Context is set, the key is prefixed as
 * "Context/Key". Bound text refreshes whenever the localiser raises its indexer change
 * notifications.
 */
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using System;
using System.Resources;

namespace GARTALIN.Localisation
{
    public class LocaliseExtension : MarkupExtension
    {
        public LocaliseExtension(string key) 
        {
            Key = key;
        }
        public string Key { get; set; }
        public string Context { get; set; }
        public override object? ProvideValue(IServiceProvider serviceProvider)
        {
            string key = Key;
            if (!string.IsNullOrEmpty(Context))
            {
                // For example, Context "Menu" with Key "Open" looks up "Menu/Open".
                key = Context + "/" + Key;
            }
            // The bracketed path addresses the indexer rather than a property.
            return new ReflectionBindingExtension($"[{key}]")
            {
                Mode = BindingMode.OneWay,
                Source = Localiser.Instance
            }.ProvideValue(serviceProvider); 
        }
    }
}
