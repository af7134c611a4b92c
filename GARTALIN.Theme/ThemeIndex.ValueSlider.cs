/*
 * Defines two reusable control themes on the theme class: a small rounded RepeatButton and a theme
 * for ValueSlider. The slider theme sets defaults, passes the template's name scope to
 * BuildValueSliderTemplate to build the visuals, and adds a nested style that links the template's
 * PART_Track to the slider's scaled range and value. The Track's value is bound two-way, so
 * dragging the track writes back to ScaledValue.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;

namespace GARTALIN.Theme;

public partial class ThemeIndex : Styles
{
   /// <summary>
   /// Each button takes a 50x50 layout slot: 30 for the size plus a 10 margin on each side.
   /// </summary>
   public readonly static ControlTheme RoundButtonStyle = new ControlTheme(typeof(RepeatButton))
   {
      Setters =
      {
         new Setter
         {
            // A dynamic resource is looked up at runtime and follows changes to the resource, so
            // the button updates with the theme.
            Property = TemplatedControl.BackgroundProperty,
            Value = new DynamicResourceExtension("PrimaryColorGradient")
         },
         new Setter
         {
            Property = Layoutable.WidthProperty,
            Value = 30.0
         },
         new Setter
         {
            Property = Layoutable.HeightProperty,
            Value = 30.0
         },
         new Setter
         {
            Property = Layoutable.MarginProperty,
            Value = new Thickness(10, 10, 10, 10)
         },
         new Setter
         {
            Property = TemplatedControl.ForegroundProperty,
            Value = new DynamicResourceExtension("Text")
         },
         new Setter
         {
            Property = TemplatedControl.TemplateProperty,
            Value = new FuncControlTemplate((_, _) => new Border
            {
               [!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty),
               CornerRadius = new CornerRadius(10, 10, 10, 10),
            })
         }
      }
   };

   /// <summary>
   /// The minimum size of 40x40 keeps the slider usable when its container offers less room.
   /// </summary>
   public readonly static ControlTheme ValueSliderStyle = new ControlTheme(typeof(GARTALIN.Controls.ValueSlider))
   {
      Setters =
      {
         new Setter
         {
            // In Avalonia a transparent brush is hit-testable, while a null background is not.
            Property = TemplatedControl.BackgroundProperty,
            Value = Avalonia.Media.Brushes.Transparent
         },
         new Setter
         {
            Property = TemplatedControl.ForegroundProperty,
            Value = new DynamicResourceExtension("Text")
         },
         new Setter
         {
            Property = Layoutable.MinWidthProperty,
            Value = 40.0
         },
         new Setter
         {
            Property = Layoutable.MinHeightProperty,
            Value = 40.0
         },
         new Setter
         {
            Property = TemplatedControl.TemplateProperty,
            Value = new FuncControlTemplate((_, scope) => BuildValueSliderTemplate(scope))
         }
      },
      Children =
      {
         new Avalonia.Styling.Style
         {
            // This selector matches only a Track named PART_Track inside this slider's own
            // template. Other Track controls in the content are not affected.
            Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Avalonia.Controls.Primitives.Track)), "PART_Track"),
            Setters =
            {
               new Setter
               {
                  // The Track works on the scaled properties rather than on the raw ones. The
                  // TwoWay value binding pushes track drags back into ScaledValue.
                  Property = Avalonia.Controls.Primitives.Track.MinimumProperty,
                  Value = new TemplateBinding(GARTALIN.Controls.ValueSlider.ScaledMinimumProperty),
               },
               new Setter
               {
                  Property = Avalonia.Controls.Primitives.Track.MaximumProperty,
                  Value = new TemplateBinding(GARTALIN.Controls.ValueSlider.ScaledMaximumProperty),
               },
               new Setter
               {
                  Property = Avalonia.Controls.Primitives.Track.ValueProperty,
                  Value = new TemplateBinding(GARTALIN.Controls.ValueSlider.ScaledValueProperty)
                  {
                     Mode = Avalonia.Data.BindingMode.TwoWay
                  }
               },
            },
         }
      }
   };
}
