/*
 * Serves translated strings from the Language resources through a string indexer on one lazily
 * created shared instance. ChangeLanguage maps a display name to a culture code, stores that
 * culture and rebuilds the resource manager. It then raises change notifications so indexer
 * bindings re-read their keys, and finally invokes the static OnLanguageChanged callback. A lock
 * object guards culture and resource access.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text;

namespace GARTALIN.Localisation
{
    public class Localiser : INotifyPropertyChanged
    {
        private static readonly Lazy<Localiser> _instance = new Lazy<Localiser>(() => new Localiser());

        public static Localiser Instance => _instance.Value;
        public static readonly Dictionary<string, string> Languages = new()
        {
            { "Deutsch", "de" },
            { "English", "en" },
            { "Español", "es" },
            { "Français", "fr" },
            { "Italiano", "it" },
            { "日本語", "ja" },
            { "한국어", "ko" },
            { "Português", "pt" },
            { "中文", "zh" }
        };
        private static Dictionary<string, string> _reverseLanguage => Languages.ToDictionary(k => k.Value, v => v.Key);

        private static ResourceManager _resources;
        private static CultureInfo _currentCulture = new CultureInfo("en");
        public readonly string DEFAULT_LANG = "English";
        private readonly object _lock = new object();

        public static Action OnLanguageChanged;

        public Localiser() 
        { 
            LoadLanguage();
        }

        public void LoadLanguage() 
        {
            lock (_lock)
            {
                _resources = new ResourceManager(typeof(Language));
                // An empty name signals that every property changed, and "Item" and "Item[]" are
                // the names indexer bindings listen for, so every bound key is fetched again.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            }
        }
        public void ChangeLanguage(string language)
        {
            // Unknown or empty names fall back to English, so "Klingon" resolves to culture "en".
            if (string.IsNullOrEmpty(language) || !Languages.ContainsKey(language))
            {
                language = DEFAULT_LANG;
            }
            lock (_lock)
            {
                _currentCulture = new System.Globalization.CultureInfo(Languages[language]);
                // The UI culture is also set on the calling thread so other culture-aware lookups
                // agree.
                CultureInfo.CurrentUICulture = _currentCulture;
                LoadLanguage();
            }
            OnLanguageChanged?.Invoke();
        }

        public string this[string key]
        {
            get
            {
                lock (_lock)
                {
                    // A missing key yields "Localise:" plus the key, so "Save" shows
                    // "Localise:Save". Literal backslash-n sequences in resource text become real
                    // line breaks.
                    return _resources?.GetString(key, _currentCulture)?.Replace(@"\n", "\n") ?? "Localise:"+key;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
