/*
 * Builds a scroll bar template and a ListBox control theme in code for this Styles class. The
 * scroll bar template places left and right chevron repeat buttons around a Track in a
 * three-column grid. It registers each named part in the supplied name scope, which is how the
 * templated ScrollBar locates them. The ListBox theme sets default colours, shape and scrolling
 * options, and points its template at BuildListBoxTemplate. That template nests an ItemsPresenter
 * in a ScrollViewer inside a Border, each bound back to the ListBox.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using Material.Icons;
using Material.Icons.Avalonia;

namespace GARTALIN.Theme
{
	public partial class ThemeIndex : Styles
	{
		private ControlTheme? FindTheme(string key)
		{
			// If the key is missing, or resolves to something other than a ControlTheme, this
			// returns null, and the arrow buttons are left with no explicit theme.
			return TryGetResource(key, null, out var value) ? value as ControlTheme : null;
		}

		private Control BuildTabScrollBarTemplate(INameScope scope)
		{
			var border = new Border
			{
				CornerRadius = new CornerRadius(0)
			};
			// Binding through the resource observable, rather than a one-time lookup, lets the
			// background follow later changes to DarkBackground. ToBrush converts each value.
			border.Bind(Border.BackgroundProperty, border.GetResourceObservable("DarkBackground", ToBrush));

			// The arrow buttons take their natural width in columns 0 and 2, and the track takes
			// all remaining space in column 1.
			var grid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto")
			};
			border.Child = grid;

			var lineUpButton = new RepeatButton
			{
				Name = "PART_LineUpButton",
				Theme = FindTheme("ScrollViewerRepeatButton"),
				Content = new MaterialIcon
				{
					Kind = MaterialIconKind.ChevronLeft,
					Margin = new Thickness(-5)
				}
			};
			scope.Register("PART_LineUpButton", lineUpButton);
			Grid.SetColumn(lineUpButton, 0);
			grid.Children.Add(lineUpButton);

			// The page buttons are never added to the grid directly. The Track hosts them as its
			// DecreaseButton and IncreaseButton, on either side of the thumb.
			var pageUpButton = new RepeatButton
			{
				Name = "PART_PageUpButton",
				Focusable = false
			};
			scope.Register("PART_PageUpButton", pageUpButton);
			pageUpButton.Classes.Add("repeattrack");

			var pageDownButton = new RepeatButton
			{
				Name = "PART_PageDownButton",
				Focusable = false
			};
			scope.Register("PART_PageDownButton", pageDownButton);
			pageDownButton.Classes.Add("repeattrack");

			var thumb = new Thumb
			{
				Name = "thumb"
			};
			scope.Register("thumb", thumb);

			// Each property comes from the templated ScrollBar. Value is two-way so that dragging
			// the thumb writes the new position back to the scroll bar.
			var track = new Track
			{
				IsDirectionReversed = false,
				[!Track.MaximumProperty] = new TemplateBinding(RangeBase.MaximumProperty),
				[!Track.MinimumProperty] = new TemplateBinding(RangeBase.MinimumProperty),
				[!Track.OrientationProperty] = new TemplateBinding(ScrollBar.OrientationProperty),
				[!Track.ViewportSizeProperty] = new TemplateBinding(ScrollBar.ViewportSizeProperty),
				[!Track.DeferThumbDragProperty] = new TemplateBinding(ScrollViewer.IsDeferredScrollingEnabledProperty),
				[!Track.ValueProperty] = new TemplateBinding(RangeBase.ValueProperty) { Mode = BindingMode.TwoWay },
				DecreaseButton = pageUpButton,
				IncreaseButton = pageDownButton,
				Thumb = thumb
			};
			Grid.SetColumn(track, 1);
			grid.Children.Add(track);

			var lineDownButton = new RepeatButton
			{
				Name = "PART_LineDownButton",
				Theme = FindTheme("ScrollViewerRepeatButton"),
				Content = new MaterialIcon
				{
					Kind = MaterialIconKind.ChevronRight,
					Margin = new Thickness(-5)
				}
			};
			scope.Register("PART_LineDownButton", lineDownButton);
			Grid.SetColumn(lineDownButton, 2);
			grid.Children.Add(lineDownButton);

			return border;
		}

		private ControlTheme BuildListBoxTheme()
		{
			// The brushes use dynamic resources, so a ListBox repaints when DarkBackground or
			// LighterBackground change.
			return new ControlTheme(typeof(ListBox))
			{
				Setters =
				{
					new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("DarkBackground")),
					new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("LighterBackground")),
					new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
					new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(10)),
					new Setter(TemplatedControl.PaddingProperty, new Thickness(4)),
					new Setter(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Auto),
					new Setter(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto),
					new Setter(ScrollViewer.IsScrollChainingEnabledProperty, true),
					new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<ListBox>(BuildListBoxTemplate))
				}
			};
		}

		private Control BuildListBoxTemplate(ListBox listBox, INameScope scope)
		{
			// The indexer bindings tie the border to the ListBox's own properties, so values from
			// this theme's setters, or set on the instance, reach the visual.
			var border = new Border
			{
				Name = "border",
				[!Border.BorderBrushProperty] = listBox[!TemplatedControl.BorderBrushProperty],
				[!Border.BorderThicknessProperty] = listBox[!TemplatedControl.BorderThicknessProperty],
				[!Border.CornerRadiusProperty] = listBox[!TemplatedControl.CornerRadiusProperty],
				[!Border.BackgroundProperty] = listBox[!TemplatedControl.BackgroundProperty]
			};
			scope.Register("border", border);

			// The scroll options set on the ListBox as attached properties are forwarded here, so
			// the ScrollViewer setters in the theme take effect inside the template.
			var scrollViewer = new ScrollViewer
			{
				Name = "PART_ScrollViewer",
				[!ScrollViewer.AllowAutoHideProperty] = listBox[!ScrollViewer.AllowAutoHideProperty],
				[!ScrollViewer.HorizontalScrollBarVisibilityProperty] = listBox[!ScrollViewer.HorizontalScrollBarVisibilityProperty],
				[!ScrollViewer.VerticalScrollBarVisibilityProperty] = listBox[!ScrollViewer.VerticalScrollBarVisibilityProperty],
				[!ScrollViewer.IsScrollChainingEnabledProperty] = listBox[!ScrollViewer.IsScrollChainingEnabledProperty],
				[!ScrollViewer.IsDeferredScrollingEnabledProperty] = listBox[!ScrollViewer.IsDeferredScrollingEnabledProperty],
				[!ScrollViewer.VerticalSnapPointsTypeProperty] = listBox[!ScrollViewer.VerticalSnapPointsTypeProperty]
			};
			border.Child = scrollViewer;
			scope.Register("PART_ScrollViewer", scrollViewer);

			var itemsPresenter = new ItemsPresenter
			{
				Name = "PART_ItemsPresenter",
				[!Layoutable.MarginProperty] = listBox[!TemplatedControl.PaddingProperty],
				[!ItemsPresenter.ItemsPanelProperty] = listBox[!ItemsControl.ItemsPanelProperty]
			};
			scrollViewer.Content = itemsPresenter;
			scope.Register("PART_ItemsPresenter", itemsPresenter);

			return border;
		}
	}
}
