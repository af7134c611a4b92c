/*
 * Builds the ComboBox control template in code rather than XAML: a bordered two-column grid
 * holding placeholder text, the selected item's content and a chevron toggle, plus a popup that
 * lists the items. Named parts go into the supplied name scope, and the PART_ names follow
 * Avalonia's template-part naming. The toggle and the popup both bind two-way to IsDropDownOpen,
 * so pressing the toggle, dismissing the popup and setting the property in code all stay in step.
 * The method returns the outer border as the template root.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Material.Icons;
using Material.Icons.Avalonia;
namespace GARTALIN.Theme;

public partial class ThemeIndex : Styles
{
    /// <summary>
    /// Template factory that creates a fresh tree on each call, registers every named element in
    /// nameScope and returns the root border.
    /// </summary>
    private static Control BuildComboBoxTemplate(ComboBox owner, INameScope nameScope)
    {
        var border = new Border
        {
            Name = "border",
            [!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty),
            [!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty),
            [!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty),
            [!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty)
        };
        nameScope.Register("border", border);

        // Column 0 takes the remaining width and holds the placeholder and the selection content
        // on top of each other, while column 1 is sized to the toggle.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto")
        };
        border.Child = grid;

        // The IsNull converter makes the placeholder visible only while SelectionBoxItem is null,
        // so it shows the placeholder text until an item is selected.
        var placeholderTextBlock = new TextBlock
        {
            Name = "PlaceholderTextBlock",
            [!Layoutable.MarginProperty] = new TemplateBinding(TemplatedControl.PaddingProperty),
            [!Layoutable.VerticalAlignmentProperty] = new TemplateBinding(ComboBox.VerticalContentAlignmentProperty),
            [!Layoutable.HorizontalAlignmentProperty] = new TemplateBinding(ComboBox.HorizontalContentAlignmentProperty),
            [!TextBlock.ForegroundProperty] = new TemplateBinding(ComboBox.PlaceholderForegroundProperty),
            [!Visual.IsVisibleProperty] = new TemplateBinding(ComboBox.SelectionBoxItemProperty)
            {
                Converter = ObjectConverters.IsNull
            },
            [!TextBlock.TextProperty] = new TemplateBinding(ComboBox.PlaceholderTextProperty)
        };
        grid.Children.Add(placeholderTextBlock);
        nameScope.Register("PlaceholderTextBlock", placeholderTextBlock);
        // Grid.Column is set at Template priority, so a local value on the element still wins over
        // it.
        placeholderTextBlock.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);

        // No column is set, so this defaults to column 0 and shares that cell with the
        // placeholder.
        var selectionBoxContent = new ContentControl
        {
            [!Layoutable.MarginProperty] = new TemplateBinding(TemplatedControl.PaddingProperty),
            [!Layoutable.HorizontalAlignmentProperty] = new TemplateBinding(ComboBox.HorizontalContentAlignmentProperty),
            [!Layoutable.VerticalAlignmentProperty] = new TemplateBinding(ComboBox.VerticalContentAlignmentProperty),
            [!ContentControl.ContentProperty] = new TemplateBinding(ComboBox.SelectionBoxItemProperty),
            [!ContentControl.ContentTemplateProperty] = new TemplateBinding(ComboBox.SelectionBoxItemTemplateProperty)
        };
        grid.Children.Add(selectionBoxContent);

        // The two-way binding means checking the toggle opens the drop-down, and a close from
        // anywhere else unchecks it.
        var toggle = new ToggleButton
        {
            Name = "toggle",
            [!ToggleButton.IsCheckedProperty] = new TemplateBinding(ComboBox.IsDropDownOpenProperty)
            {
                Mode = BindingMode.TwoWay
            }
        };
        grid.Children.Add(toggle);
        nameScope.Register("toggle", toggle);
        toggle.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
        toggle.SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0), BindingPriority.Template);
        // Press mode toggles on pointer press instead of on release.
        toggle.SetValue(Button.ClickModeProperty, ClickMode.Press, BindingPriority.Template);
        // The toggle cannot take focus, so keyboard focus stays with the ComboBox.
        toggle.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
        toggle.SetValue(TemplatedControl.PaddingProperty, new Thickness(0), BindingPriority.Template);
        toggle.SetValue(Layoutable.MarginProperty, new Thickness(0), BindingPriority.Template);
        toggle.SetValue(TemplatedControl.CornerRadiusProperty, new CornerRadius(10), BindingPriority.Template);
        toggle.SetValue(TemplatedControl.BackgroundProperty, Brushes.Transparent, BindingPriority.Template);

        // The chevron's colour follows the ComboBox's border brush.
        var toggleIcon = new MaterialIcon
        {
            [!TemplatedControl.ForegroundProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty)
        };
        toggle.Content = toggleIcon;
        toggleIcon.SetValue(MaterialIcon.KindProperty, MaterialIconKind.ChevronDown, BindingPriority.Template);
        toggleIcon.SetValue(Layoutable.HeightProperty, 24d, BindingPriority.Template);
        toggleIcon.SetValue(Layoutable.WidthProperty, 24d, BindingPriority.Template);

        // MinWidth tracks the templated parent's width, so the popup is at least as wide as the
        // ComboBox. A TemplateBinding with no property anchors the popup to the templated parent
        // itself.
        var popup = new Popup
        {
            Name = "PART_Popup",
            [!Layoutable.MinWidthProperty] = new Binding("Bounds.Width")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
            },
            [!Layoutable.MaxHeightProperty] = new TemplateBinding(ComboBox.MaxDropDownHeightProperty),
            [!Popup.IsOpenProperty] = new TemplateBinding(ComboBox.IsDropDownOpenProperty)
            {
                Mode = BindingMode.TwoWay
            },
            [!Popup.PlacementTargetProperty] = new TemplateBinding()
        };
        grid.Children.Add(popup);
        nameScope.Register("PART_Popup", popup);
        // With light dismiss, a click outside closes the popup, and the two-way IsOpen binding
        // writes false back to IsDropDownOpen.
        popup.SetValue(Popup.IsLightDismissEnabledProperty, true, BindingPriority.Template);
        popup.SetValue(Popup.InheritsTransformProperty, true, BindingPriority.Template);

        var popupBorder = new Border();
        popup.Child = popupBorder;
        // Resource observables keep both brushes in step with the DarkBackground and
        // LightBackground resources, which are converted through ToBrush.
        popupBorder.Bind(Border.BackgroundProperty, popupBorder.GetResourceObservable("DarkBackground", ToBrush));
        popupBorder.Bind(Border.BorderBrushProperty, popupBorder.GetResourceObservable("LightBackground", ToBrush));
        popupBorder.SetValue(Border.BorderThicknessProperty, new Thickness(2), BindingPriority.Template);
        // Only the bottom corners are rounded, so the panel looks like it hangs from the ComboBox.
        popupBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(0, 0, 10, 10), BindingPriority.Template);
        // The -10 top margin pulls the panel up under the ComboBox's bottom edge, and the side
        // margins inset it. For example, with a 200-wide ComboBox the popup is at least 200 and
        // the border is 180.
        popupBorder.SetValue(Layoutable.MarginProperty, new Thickness(10, -10, 10, 0), BindingPriority.Template);

        // The rows are a fixed top spacer, a star-sized scroll area and a fixed bottom spacer.
        var popupGrid = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,*,Auto")
        };
        popupBorder.Child = popupGrid;

        var topSpacer = new Rectangle();
        popupGrid.Children.Add(topSpacer);
        topSpacer.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
        // The 10-high spacer matches the 10 that the border is pulled upward.
        topSpacer.SetValue(Layoutable.HeightProperty, 10d, BindingPriority.Template);
        topSpacer.SetValue(Shape.FillProperty, Brushes.Transparent, BindingPriority.Template);

        var scrollViewer = new ScrollViewer();
        popupGrid.Children.Add(scrollViewer);
        scrollViewer.SetValue(Grid.RowProperty, 1, BindingPriority.Template);

        // Items are laid out with the ComboBox's ItemsPanel, and the scroll viewer scrolls once
        // they exceed the MaxDropDownHeight cap.
        var itemsPresenter = new ItemsPresenter
        {
            Name = "PART_ItemsPresenter",
            [!ItemsPresenter.ItemsPanelProperty] = new TemplateBinding(ItemsControl.ItemsPanelProperty)
        };
        scrollViewer.Content = itemsPresenter;
        nameScope.Register("PART_ItemsPresenter", itemsPresenter);

        var bottomSpacer = new Rectangle();
        popupGrid.Children.Add(bottomSpacer);
        bottomSpacer.SetValue(Grid.RowProperty, 2, BindingPriority.Template);
        bottomSpacer.SetValue(Layoutable.HeightProperty, 5d, BindingPriority.Template);
        bottomSpacer.SetValue(Shape.FillProperty, Brushes.Transparent, BindingPriority.Template);
        // The -3 top margin overlaps the scroll area, leaving roughly a 2-high gap below the last
        // item.
        bottomSpacer.SetValue(Layoutable.MarginProperty, new Thickness(0, -3, 0, 0), BindingPriority.Template);

        return border;
    }
}
