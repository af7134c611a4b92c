using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Styling;
using Material.Icons.Avalonia;
using Material.Icons;

namespace GARTALIN.Theme
{
    public partial class ThemeIndex : Styles
    {
        private partial class TemplateBuilders
        {
            public static Control BuildVerticalScrollBarTemplate(INameScope nameScope)
            {
                Border border1 = new Border();
                // A resource observable makes the background follow changes to the DarkBackground
                // resource.
                border1.Bind(Border.BackgroundProperty, border1.GetResourceObservable("DarkBackground", ToBrush), BindingPriority.Template);
                border1.SetValue(Border.CornerRadiusProperty, new CornerRadius(10.0, 10.0, 10.0, 10.0), BindingPriority.Template);
                Grid grid = new Grid();
                // The arrow rows keep their natural height, and the track takes all space left
                // between them.
                grid.RowDefinitions = new RowDefinitions
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(new GridLength(1.0, GridUnitType.Star)),
                    new RowDefinition(GridLength.Auto)
                };
                border1.Child = grid;

                RepeatButton repeatButton1 = new RepeatButton();
                repeatButton1.Name = "PART_LineUpButton";
                // ScrollBar finds its line and page buttons by these PART_ names to wire up
                // clicks, so renaming any of them leaves that button inert.
                nameScope.Register("PART_LineUpButton", repeatButton1);
                repeatButton1.Classes.Add("repeat");
                // Not focusable, so clicking an arrow leaves keyboard focus on the scrolled
                // content.
                repeatButton1.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
                // The top corners match the border's 10 radius, so the button follows the rounded
                // end.
                repeatButton1.SetValue(TemplatedControl.CornerRadiusProperty, new CornerRadius(10.0, 10.0, 0.0, 0.0), BindingPriority.Template);
                repeatButton1.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
                MaterialIcon materialIcon1 = new MaterialIcon();
                materialIcon1.SetValue(MaterialIcon.KindProperty, MaterialIconKind.KeyboardArrowUp, BindingPriority.Template);
                // The negative margin lets the icon grow past the button's padding.
                materialIcon1.SetValue(Layoutable.MarginProperty, new Thickness(-5.0, -5.0, -5.0, -5.0), BindingPriority.Template);
                materialIcon1.Bind(TemplatedControl.ForegroundProperty, materialIcon1.GetResourceObservable("PrimaryColor", ToBrush), BindingPriority.Template);
                repeatButton1.Content = materialIcon1;

                Track track = new Track();
                track.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                // Reversed so that a rising Value moves the thumb down, toward the line-down
                // button in the bottom row.
                track.SetValue(Track.IsDirectionReversedProperty, true, BindingPriority.Template);
                track.Bind(Track.MaximumProperty, (IBinding)new TemplateBinding(RangeBase.MaximumProperty).ProvideValue());
                track.Bind(Track.MinimumProperty, (IBinding)new TemplateBinding(RangeBase.MinimumProperty).ProvideValue());
                track.Bind(Track.OrientationProperty, (IBinding)new TemplateBinding(ScrollBar.OrientationProperty).ProvideValue());
                track.Bind(Track.ViewportSizeProperty, (IBinding)new TemplateBinding(ScrollBar.ViewportSizeProperty).ProvideValue());
                // When deferred scrolling is on, the track updates Value only when the drag ends,
                // not while the thumb moves.
                track.Bind(Track.DeferThumbDragProperty, (IBinding)new TemplateBinding(ScrollViewer.IsDeferredScrollingEnabledProperty).ProvideValue());
                // TwoWay so that dragging the thumb writes back to the scrollbar's Value, and
                // outside changes move the thumb.
                track.Bind(Track.ValueProperty, (IBinding)new TemplateBinding(RangeBase.ValueProperty)
                {
                    Mode = BindingMode.TwoWay
                }.ProvideValue());
                RepeatButton repeatButton3 = new RepeatButton();
                // The decrease button fills the track above the thumb, so clicking there pages up.
                track.SetValue<Button>(Track.DecreaseButtonProperty, (Button)repeatButton3, BindingPriority.Template);
                repeatButton3.Name = "PART_PageUpButton";
                nameScope.Register("PART_PageUpButton", repeatButton3);
                repeatButton3.Classes.Add("repeattrack");
                repeatButton3.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
                RepeatButton repeatButton4 = new RepeatButton();
                track.SetValue<Button>(Track.IncreaseButtonProperty, (Button)repeatButton4, BindingPriority.Template);
                repeatButton4.Name = "PART_PageDownButton";
                nameScope.Register("PART_PageDownButton", repeatButton4);
                repeatButton4.Classes.Add("repeattrack");
                repeatButton4.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
                Thumb thumb = new Thumb();
                track.Thumb = thumb;
                thumb.Name = "thumb";
                nameScope.Register("thumb", thumb);

                RepeatButton repeatButton5 = new RepeatButton();
                repeatButton5.Name = "PART_LineDownButton";
                nameScope.Register("PART_LineDownButton", repeatButton5);
                repeatButton5.Classes.Add("repeat");
                repeatButton5.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
                repeatButton5.SetValue(TemplatedControl.CornerRadiusProperty, new CornerRadius(0.0, 0.0, 10.0, 10.0), BindingPriority.Template);
                repeatButton5.SetValue(Grid.RowProperty, 2, BindingPriority.Template);
                MaterialIcon materialIcon3 = new MaterialIcon();
                materialIcon3.SetValue(MaterialIcon.KindProperty, MaterialIconKind.KeyboardArrowDown, BindingPriority.Template);
                materialIcon3.SetValue(Layoutable.MarginProperty, new Thickness(-5.0, -5.0, -5.0, -5.0), BindingPriority.Template);
                materialIcon3.Bind(TemplatedControl.ForegroundProperty, materialIcon3.GetResourceObservable("PrimaryColor", ToBrush), BindingPriority.Template);
                repeatButton5.Content = materialIcon3;

                grid.Children.AddRange(new Control[] { repeatButton1, track, repeatButton5 });
                return border1;
            }

            public static Control BuildThumbTemplate(INameScope nameScope)
            {
                Border border = new Border();
                // The thumb's Background and CornerRadius come from the Thumb itself, so styles
                // set them there.
                border.Bind(Border.BackgroundProperty, (IBinding)new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                border.SetValue(Layoutable.MarginProperty, new Thickness(2.0, 2.0, 2.0, 2.0), BindingPriority.Template);
                border.Bind(Border.CornerRadiusProperty, (IBinding)new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                return border;
            }
        }
    }
}
