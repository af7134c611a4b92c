/*
 * Builds the resource dictionary for this Avalonia theme. Control themes are registered as
 * deferred factories, keyed by control type or by name, so each Build method runs only when its
 * key is first looked up. One opaque dark color palette is registered under the Default theme
 * variant. The constructor installs this dictionary as Resources before the XAML part of the class
 * is loaded.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Media.TextFormatting;
using Avalonia.Styling;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform;
using GARTALIN.Controls.Level;
using GARTALIN.Controls;
using GARTALIN.Controls.Dialogs;
using GARTALIN.Controls.Toasts;

namespace GARTALIN.Theme
{
        public partial class ThemeIndex : Styles
        {
		/// <summary>
		/// Fills Resources first, then loads the XAML, which adds its own resources and styles to
		/// them; the theme can be created without a service provider.
		/// </summary>
		public ThemeIndex(IServiceProvider? sp = null)
                {
			Resources = CreateResources();
			AvaloniaXamlLoader.Load(sp, this);
                }

		/// <summary>
		/// Returns a new dictionary on each call. A type key makes the stored theme the implicit
		/// theme for that control type, while a string key is found only when it is referenced by
		/// that exact name.
		/// </summary>
		private ResourceDictionary CreateResources()
		{
			var resources = new ResourceDictionary();

			// AddDeferred stores the factory rather than its result, so no Build method runs here
			// and building the theme waits until its key is first looked up.
			resources.AddDeferred(typeof(TextBlock), BuildTextBlockTheme);
			resources.AddDeferred(typeof(TextBox), BuildTextBoxTheme);
			resources.AddDeferred(typeof(Border), BuildBorderTheme);
			resources.AddDeferred(typeof(Window), BuildWindowTheme);
			resources.AddDeferred(typeof(Button), BuildButtonTheme);
			resources.AddDeferred(typeof(RadioButton), BuildRadioButtonTheme);
			resources.AddDeferred(typeof(ToggleSwitch), BuildToggleSwitchTheme);
			resources.AddDeferred(typeof(ToggleButton), BuildToggleButtonTheme);
			resources.AddDeferred(typeof(ToolTip), BuildToolTipTheme);
			resources.AddDeferred(typeof(SplitView), BuildSplitViewTheme);
			resources.AddDeferred(typeof(DialogHost), BuildDialogHostTheme);
			resources.AddDeferred(typeof(Dialog), BuildDialogTheme);
			resources.AddDeferred(typeof(Toast), BuildToastTheme);
			resources.AddDeferred(typeof(ToastHost), BuildToastHostTheme);
			resources.AddDeferred(typeof(LevelMeter), BuildLevelMeterTheme);

			// The palette goes into ThemeDictionaries rather than into the top level, so these
			// keys are resolved by theme variant.
			var defaultColors = new ResourceDictionary();
			((IThemeVariantProvider)defaultColors).Key = ThemeVariant.Default;
			// FromUInt32 reads the value as ARGB: 0xFFF15A5E is alpha FF, red F1, green 5A and
			// blue 5E. Every value in this palette has alpha FF, so all of these colors are
			// opaque.
			defaultColors.Add("PrimaryColorHighlight", Color.FromUInt32(0xFFF15A5E));
			defaultColors.Add("PrimaryColor", Color.FromUInt32(0xFFE42528));
			defaultColors.Add("PrimaryColorGradient", Color.FromUInt32(0xFFDA1218));
			// WarningText holds the same value as PrimaryColor, but it is a separate key.
			defaultColors.Add("WarningText", Color.FromUInt32(0xFFE42528));
			defaultColors.Add("Text", Color.FromUInt32(0xFFFFFFFB));
			defaultColors.Add("TextHighlight", Color.FromUInt32(0xFFC4C4C4));
			defaultColors.Add("LighterBackground", Color.FromUInt32(0xFF46434E));
			defaultColors.Add("LightBackground", Color.FromUInt32(0xFF28282E));
			defaultColors.Add("Background", Color.FromUInt32(0xFF1D1D21));
			defaultColors.Add("DarkBackground", Color.FromUInt32(0xFF151518));
			defaultColors.Add("BarLow", Color.FromUInt32(0xFF0C1140));
			defaultColors.Add("BarHigh", Color.FromUInt32(0xFFBE141B));
			defaultColors.Add("ButtonDefault", Color.FromUInt32(0xFF1F1E22));
			// ButtonDefaultHover holds the same value as LightBackground.
			defaultColors.Add("ButtonDefaultHover", Color.FromUInt32(0xFF28282E));
			defaultColors.Add("DipSwitchBackground", Color.FromUInt32(0xFFB51B09));
			resources.ThemeDictionaries.Add(ThemeVariant.Default, defaultColors);

			// Fonts are deferred by name as well, so BuildRobotoFont and BuildMontserratFont run
			// only on first lookup.
			resources.AddDeferred("Roboto", BuildRobotoFont);
			resources.AddDeferred("Montserrat", BuildMontserratFont);
			// Named entries such as this one stay lazy too. Because nothing is resolved during
			// registration, one theme can refer to another theme's key no matter which is added
			// first.
			resources.AddDeferred("ScrollViewerRepeatButton", BuildScrollViewerRepeatButtonTheme);
			resources.AddDeferred(typeof(ScrollViewer), BuildScrollViewerTheme);
			resources.AddDeferred(typeof(ScrollBar), BuildScrollBarTheme);
			resources.AddDeferred(typeof(ListBox), BuildListBoxTheme);
			resources.AddDeferred(typeof(ListBoxItem), BuildListBoxItemTheme);
			resources.AddDeferred(typeof(ComboBox), BuildComboBoxTheme);
			resources.AddDeferred(typeof(ComboBoxItem), BuildComboBoxItemTheme);
			resources.AddDeferred("NumericSpinnerRepeatButton", BuildNumericSpinnerRepeatButtonTheme);
			resources.AddDeferred(typeof(NumericUpDown), BuildNumericUpDownTheme);
			resources.AddDeferred("ValueSliderButtonTheme", BuildValueSliderButtonTheme);
			resources.AddDeferred(typeof(ValueSlider), BuildValueSliderTheme);
			resources.AddDeferred("SimpleExpanderToggleButtonTheme", BuildSimpleExpanderToggleButtonTheme);
			resources.AddDeferred(typeof(Expander), BuildExpanderTheme);
			resources.AddDeferred(typeof(TabControl), BuildTabControlTheme);
			resources.AddDeferred(typeof(TabItem), BuildTabItemTheme);

			return resources;
		}
        }
}
