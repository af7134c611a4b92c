/*
 * Builds, in code, the styling theme for the toggle switch: a default knob-slider look plus three
 * alternative looks selected by the style classes "dipswitch", "mode" and "enable". Each look
 * swaps in its own control template, built lazily from a static builder method passed by function
 * pointer. Nested ":checked" and ":unchecked" styles then reach into the applied template by part
 * type and name to move the knob, fade content or recolour icons. Colours come from resource keys
 * looked up dynamically, so they follow resource changes at runtime.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Styling;
using Material.Icons;
using Material.Icons.Avalonia;

namespace GARTALIN.Theme;

public partial class ThemeIndex : Avalonia.Styling.Styles
{
    private partial class XamlBuilders
    {
        /// <summary>
        /// Returns a new theme object on each call; the service provider is captured by every
        /// deferred template so it is available when the template is finally applied to a control.
        /// </summary>
        public static unsafe object BuildToggleSwitchTheme(IServiceProvider serviceProvider)
        {
            // Wraps the key in a dynamic resource lookup, so the setter tracks later changes to
            // that resource instead of copying its value once.
            static Setter Resource(AvaloniaProperty property, string key) =>
                new Setter(property, new DynamicResourceExtension(key));

            static Setter Value(AvaloniaProperty property, object value) =>
                new Setter(property, value);

            // The pointer must address a static method taking an IServiceProvider and returning
            // object. The deferred factory calls it each time the template is applied, so every
            // control gets its own visual tree.
            static ControlTemplate CreateTemplate(nint build, IServiceProvider provider) =>
                new ControlTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>(build, provider)
                };

            // Matches a named element of the given type inside the applied template, such as the
            // Border "SwitchKnob"; styles built this way do nothing if the template has no such
            // part.
            static Style PartStyle(Type type, string name) =>
                new Style(x => x.Nesting().Template().OfType(type).Name(name));

            // Matches every template element of the given type regardless of name, used where a
            // template has one presenter or icon to target.
            static Style TypeStyle(Type type) =>
                new Style(x => x.Nesting().Template().OfType(type));

            var theme = new ControlTheme { TargetType = typeof(ToggleSwitch) };
            // Default foreground for all looks; the "enable" look overrides it per state further
            // down.
            theme.Setters.Add(Resource(TemplatedControl.ForegroundProperty, "TextHighlight"));
            theme.Setters.Add(Value(TemplatedControl.TemplateProperty,
                CreateTemplate((nint)(delegate*<IServiceProvider, object>)&BuildBodyToggleTemplate, serviceProvider)));

            // Default switch
            var checkedStyle = new Style(x => x.Nesting().Class(":checked"));
            var checkedKnob = PartStyle(typeof(Border), "SwitchKnob");
            checkedKnob.Setters.Add(Resource(Border.BackgroundProperty, "TextHighlight"));
            // The knob travels horizontally from Left 4 (unchecked) to Left 26 (checked), a
            // 22-unit slide within the track's canvas.
            checkedKnob.Setters.Add(Value(Canvas.LeftProperty, 26d));
            checkedStyle.Children.Add(checkedKnob);
            theme.Children.Add(checkedStyle);

            var uncheckedStyle = new Style(x => x.Nesting().Class(":unchecked"));
            var uncheckedKnob = PartStyle(typeof(Border), "SwitchKnob");
            uncheckedKnob.Setters.Add(Resource(Border.BackgroundProperty, "LighterBackground"));
            uncheckedKnob.Setters.Add(Value(Canvas.LeftProperty, 4d));
            uncheckedStyle.Children.Add(uncheckedKnob);
            theme.Children.Add(uncheckedStyle);

            // Dip switch
            var dipStyle = new Style(x => x.Nesting().Class("dipswitch"));
            // Setting Template again inside a class style replaces the default body template
            // whenever the "dipswitch" class is present.
            dipStyle.Setters.Add(Value(TemplatedControl.TemplateProperty,
                CreateTemplate((nint)(delegate*<IServiceProvider, object>)&BuildDipSwitchTemplate, serviceProvider)));

            var dipChecked = new Style(x => x.Nesting().Class(":checked"));
            var dipCheckedPresenter = TypeStyle(typeof(ContentPresenter));
            // Checked content is fully opaque and unchecked content is drawn at half opacity,
            // dimming the label when off.
            dipCheckedPresenter.Setters.Add(Value(Visual.OpacityProperty, 1d));
            dipChecked.Children.Add(dipCheckedPresenter);
            var dipCheckedKnob = PartStyle(typeof(Border), "SwitchKnob");
            // Unlike the default look, the dip switch moves vertically: Top 4 when checked and Top
            // 56 when unchecked, a 52-unit travel, with Left held at 4 in both states.
            dipCheckedKnob.Setters.Add(Value(Canvas.TopProperty, 4d));
            dipCheckedKnob.Setters.Add(Value(Canvas.LeftProperty, 4d));
            dipChecked.Children.Add(dipCheckedKnob);
            dipStyle.Children.Add(dipChecked);

            var dipUnchecked = new Style(x => x.Nesting().Class(":unchecked"));
            var dipUncheckedPresenter = TypeStyle(typeof(ContentPresenter));
            dipUncheckedPresenter.Setters.Add(Value(Visual.OpacityProperty, 0.5d));
            dipUnchecked.Children.Add(dipUncheckedPresenter);
            var dipUncheckedKnob = PartStyle(typeof(Border), "SwitchKnob");
            dipUncheckedKnob.Setters.Add(Value(Canvas.TopProperty, 56d));
            dipUncheckedKnob.Setters.Add(Value(Canvas.LeftProperty, 4d));
            dipUnchecked.Children.Add(dipUncheckedKnob);
            dipStyle.Children.Add(dipUnchecked);

            theme.Children.Add(dipStyle);

            // Mode switch
            var modeStyle = new Style(x => x.Nesting().Class("mode"));
            modeStyle.Setters.Add(Value(TemplatedControl.TemplateProperty,
                CreateTemplate((nint)(delegate*<IServiceProvider, object>)&BuildModeToggleTemplate, serviceProvider)));

            var modeChecked = new Style(x => x.Nesting().Class(":checked"));
            var modeCheckedBackground = PartStyle(typeof(Border), "SwitchBackground");
            // The track stays "DarkBackground" in both states; the state shows only through knob
            // position and which side's content is bright.
            modeCheckedBackground.Setters.Add(Resource(Border.BackgroundProperty, "DarkBackground"));
            modeChecked.Children.Add(modeCheckedBackground);
            var modeCheckedKnob = PartStyle(typeof(Border), "SwitchKnob");
            modeCheckedKnob.Setters.Add(Value(Canvas.LeftProperty, 26d));
            modeCheckedKnob.Setters.Add(Resource(Border.BackgroundProperty, "TextHighlight"));
            modeChecked.Children.Add(modeCheckedKnob);
            // On and off presenters swap opacity: checked gives on 1 and off 0.5, unchecked gives
            // on 0.5 and off 1.
            var modeCheckedOn = PartStyle(typeof(ContentPresenter), "PART_OnContentPresenter");
            modeCheckedOn.Setters.Add(Value(Visual.OpacityProperty, 1d));
            modeChecked.Children.Add(modeCheckedOn);
            var modeCheckedOff = PartStyle(typeof(ContentPresenter), "PART_OffContentPresenter");
            modeCheckedOff.Setters.Add(Value(Visual.OpacityProperty, 0.5d));
            modeChecked.Children.Add(modeCheckedOff);
            modeStyle.Children.Add(modeChecked);

            var modeUnchecked = new Style(x => x.Nesting().Class(":unchecked"));
            var modeUncheckedBackground = PartStyle(typeof(Border), "SwitchBackground");
            modeUncheckedBackground.Setters.Add(Resource(Border.BackgroundProperty, "DarkBackground"));
            modeUnchecked.Children.Add(modeUncheckedBackground);
            var modeUncheckedKnob = PartStyle(typeof(Border), "SwitchKnob");
            // No knob background is set for the unchecked mode look, so the knob colour comes from
            // other matching styles, such as the theme-level ":unchecked" rule.
            modeUncheckedKnob.Setters.Add(Value(Canvas.LeftProperty, 4d));
            modeUnchecked.Children.Add(modeUncheckedKnob);
            var modeUncheckedOn = PartStyle(typeof(ContentPresenter), "PART_OnContentPresenter");
            modeUncheckedOn.Setters.Add(Value(Visual.OpacityProperty, 0.5d));
            modeUnchecked.Children.Add(modeUncheckedOn);
            var modeUncheckedOff = PartStyle(typeof(ContentPresenter), "PART_OffContentPresenter");
            modeUncheckedOff.Setters.Add(Value(Visual.OpacityProperty, 1d));
            modeUnchecked.Children.Add(modeUncheckedOff);
            modeStyle.Children.Add(modeUnchecked);

            theme.Children.Add(modeStyle);

            // Enable switch
            var enableStyle = new Style(x => x.Nesting().Class("enable"));
            enableStyle.Setters.Add(Value(TemplatedControl.TemplateProperty,
                CreateTemplate((nint)(delegate*<IServiceProvider, object>)&BuildEnableToggleTemplate, serviceProvider)));

            var enableChecked = new Style(x => x.Nesting().Class(":checked"));
            var enableCheckedIcon = TypeStyle(typeof(MaterialIcon));
            enableCheckedIcon.Setters.Add(Resource(TemplatedControl.ForegroundProperty, "PrimaryColor"));
            // Only the checked state assigns an icon kind; the unchecked state leaves whatever
            // kind the enable template sets.
            enableCheckedIcon.Setters.Add(Value(MaterialIcon.KindProperty, MaterialIconKind.Check));
            enableChecked.Children.Add(enableCheckedIcon);
            // Both plain states give the control itself the "Text" foreground, separate from the
            // icon colour set on the nested MaterialIcon style.
            enableChecked.Setters.Add(Resource(TemplatedControl.ForegroundProperty, "Text"));
            enableStyle.Children.Add(enableChecked);

            var enableUnchecked = new Style(x => x.Nesting().Class(":unchecked"));
            var enableUncheckedIcon = TypeStyle(typeof(MaterialIcon));
            enableUncheckedIcon.Setters.Add(Resource(TemplatedControl.ForegroundProperty, "DarkBackground"));
            enableUnchecked.Children.Add(enableUncheckedIcon);
            enableUnchecked.Setters.Add(Resource(TemplatedControl.ForegroundProperty, "Text"));
            enableStyle.Children.Add(enableUnchecked);

            // These hover styles are added after the plain state styles, so when both match, their
            // setters take precedence. For example, an unchecked switch under the pointer shows
            // icon and text in "LighterBackground" instead of "DarkBackground" and "Text".
            var enableUncheckedOver = new Style(x => x.Nesting().Class(":unchecked").Class(":pointerover"));
            var enableUncheckedOverIcon = TypeStyle(typeof(MaterialIcon));
            enableUncheckedOverIcon.Setters.Add(Resource(TemplatedControl.ForegroundProperty, "LighterBackground"));
            enableUncheckedOver.Children.Add(enableUncheckedOverIcon);
            enableUncheckedOver.Setters.Add(Resource(TemplatedControl.ForegroundProperty, "LighterBackground"));
            enableStyle.Children.Add(enableUncheckedOver);

            // On hover a checked switch keeps the "PrimaryColor" icon but raises the text to
            // "TextHighlight".
            var enableCheckedOver = new Style(x => x.Nesting().Class(":checked").Class(":pointerover"));
            var enableCheckedOverIcon = TypeStyle(typeof(MaterialIcon));
            enableCheckedOverIcon.Setters.Add(Resource(TemplatedControl.ForegroundProperty, "PrimaryColor"));
            enableCheckedOver.Children.Add(enableCheckedOverIcon);
            enableCheckedOver.Setters.Add(Resource(TemplatedControl.ForegroundProperty, "TextHighlight"));
            enableStyle.Children.Add(enableCheckedOver);

            theme.Children.Add(enableStyle);

            // The caller receives the fully assembled theme; nothing here registers it, so adding
            // it to a resource or style collection is left to the caller.
            return theme;
        }
    }
}
