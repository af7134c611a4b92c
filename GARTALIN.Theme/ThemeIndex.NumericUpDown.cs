/*
 * Builds, in code, the control templates that this ThemeIndex style set uses for NumericUpDown and
 * ButtonSpinner. The NumericUpDown template nests a TextBox inside a ButtonSpinner. The
 * ButtonSpinner template then lays that content out beside a column of two arrow RepeatButtons
 * made by CreateSpinnerButton. Each builder registers its named parts in the scope it receives,
 * and both return their tree wrapped in DataValidationErrors so validation messages appear around
 * the whole control.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Styling;
using Material.Icons;
using Material.Icons.Avalonia;

namespace GARTALIN.Theme
{
    public partial class ThemeIndex : Styles
    {
        /// <summary>
        /// Returns the visual root for a NumericUpDown: DataValidationErrors, then the
        /// ButtonSpinner, then the TextBox as the spinner's content.
        /// </summary>
        private static Control BuildNumericUpDownTemplate(TemplatedControl parent, INameScope scope)
        {
            var spinner = new ButtonSpinner
            {
                Name = "PART_Spinner"
            };
            // The PART_ names follow the convention the control uses to find its spinner and text
            // box once the template is applied, so renaming or skipping registration leaves those
            // parts unwired.
            scope.Register("PART_Spinner", spinner);
            // The spinner itself is skipped when tabbing, so keyboard focus lands on the text box
            // inside it.
            spinner.SetValue(InputElement.IsTabStopProperty, false, BindingPriority.Template);
            // Values set at Template priority, like the template bindings, can still be overridden
            // by a value set locally on the element.
            spinner.SetValue(TemplatedControl.PaddingProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);
            spinner.SetValue(Layoutable.MinWidthProperty, 0d, BindingPriority.Template);
            spinner[!ButtonSpinner.AllowSpinProperty] = new TemplateBinding(NumericUpDown.AllowSpinProperty);
            // The spinner takes over the NumericUpDown's frame (brush, background, thickness,
            // corners) and draws it around both the text and the buttons.
            spinner[!TemplatedControl.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
            spinner[!TemplatedControl.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            spinner[!TemplatedControl.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
            spinner[!TemplatedControl.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);
            spinner[!ButtonSpinner.ShowButtonSpinnerProperty] = new TemplateBinding(NumericUpDown.ShowButtonSpinnerProperty);

            var textBox = new TextBox
            {
                Name = "PART_TextBox"
            };
            scope.Register("PART_TextBox", textBox);
            textBox.SetValue(Layoutable.MinWidthProperty, 20d, BindingPriority.Template);
            // Insets the text 5 units from the left while letting it extend 5 units past the top,
            // right and bottom of its slot, which offsets the spinner's own padding.
            textBox.SetValue(Layoutable.MarginProperty, new Thickness(5, -5, -5, -5), BindingPriority.Template);
            // Binds to the resource observable rather than reading the resource once, so the font
            // follows the "Montserrat" resource if it changes.
            textBox.Bind(TemplatedControl.FontFamilyProperty, textBox.GetResourceObservable("Montserrat"));
            textBox.SetValue(TemplatedControl.FontSizeProperty, 16d, BindingPriority.Template);
            textBox[!TemplatedControl.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
            textBox[!TemplatedControl.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            textBox[!TemplatedControl.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
            textBox.SetValue(TextBox.AcceptsReturnProperty, false, BindingPriority.Template);
            // The border is zeroed here because the spinner already draws the frame; a second
            // border would show inside it.
            textBox.SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);
            textBox[!TextBox.TextProperty] = new TemplateBinding(NumericUpDown.TextProperty);
            textBox[!TextBox.TextAlignmentProperty] = new TemplateBinding(NumericUpDown.TextAlignmentProperty);
            textBox.SetValue(TextBox.TextWrappingProperty, TextWrapping.NoWrap, BindingPriority.Template);
            textBox[!TextBox.WatermarkProperty] = new TemplateBinding(NumericUpDown.WatermarkProperty);
            // These two properties use a named binding to the templated parent instead of a
            // TemplateBinding, and resolve against whatever control this template is applied to.
            textBox[!TextBox.InnerLeftContentProperty] = new Binding("InnerLeftContent")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
            };
            textBox[!TextBox.InnerRightContentProperty] = new Binding("InnerRightContent")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
            };

            // The text box becomes the spinner's Content, which the ButtonSpinner template shows
            // through its PART_ContentPresenter.
            spinner.Content = textBox;

            return new DataValidationErrors
            {
                Content = spinner
            };
        }

        /// <summary>
        /// Returns the visual root for a ButtonSpinner: a bordered DockPanel with the arrow buttons
        /// docked right and the content filling the rest.
        /// </summary>
        private static Control BuildButtonSpinnerTemplate(TemplatedControl parent, INameScope scope)
        {
            var border = new Border
            {
                Name = "border"
            };
            scope.Register("border", border);
            border.SetValue(Layoutable.MarginProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);
            border[!Layoutable.HorizontalAlignmentProperty] = new TemplateBinding(Layoutable.HorizontalAlignmentProperty);
            border[!Layoutable.VerticalAlignmentProperty] = new TemplateBinding(Layoutable.VerticalAlignmentProperty);
            border[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            border[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
            border[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
            border[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

            var dockPanel = new DockPanel();

            var spinnerPanel = new UniformGrid
            {
                Name = "PART_SpinnerPanel"
            };
            scope.Register("PART_SpinnerPanel", spinnerPanel);
            spinnerPanel.SetValue(InputElement.TabIndexProperty, 2, BindingPriority.Template);
            spinnerPanel.SetValue(DockPanel.DockProperty, Dock.Right, BindingPriority.Template);
            // When ShowButtonSpinner is false the button column is hidden, and the presenter takes
            // the full width.
            spinnerPanel[!Visual.IsVisibleProperty] = new TemplateBinding(ButtonSpinner.ShowButtonSpinnerProperty);
            // Two rows stack the increase button above the decrease button, each getting half the
            // height.
            spinnerPanel.SetValue(UniformGrid.RowsProperty, 2, BindingPriority.Template);
            spinnerPanel.Children.Add(CreateSpinnerButton(parent, scope, "PART_IncreaseButton", MaterialIconKind.ChevronUp));
            spinnerPanel.Children.Add(CreateSpinnerButton(parent, scope, "PART_DecreaseButton", MaterialIconKind.ChevronDown));
            // The button panel is added before the presenter because DockPanel by default
            // stretches its last child over the remaining space; reversing the order would let the
            // buttons fill the control.
            dockPanel.Children.Add(spinnerPanel);

            var contentPresenter = new ContentPresenter
            {
                Name = "PART_ContentPresenter"
            };
            scope.Register("PART_ContentPresenter", contentPresenter);
            contentPresenter[!ContentPresenter.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
            contentPresenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
            contentPresenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
            // Shows the spinner's Content, which in a NumericUpDown is the PART_TextBox built
            // above.
            contentPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
            contentPresenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
            dockPanel.Children.Add(contentPresenter);

            border.Child = dockPanel;

            return new DataValidationErrors
            {
                Content = border
            };
        }

        /// <summary>
        /// Creates one named, registered RepeatButton showing a 24x24 Material icon; holding it
        /// down repeats the spin.
        /// </summary>
        private static RepeatButton CreateSpinnerButton(TemplatedControl parent, INameScope scope, string name, MaterialIconKind kind)
        {
            var button = new RepeatButton
            {
                Name = name
            };
            scope.Register(name, button);
            // The theme is searched for upward from the templated control; if no resource with
            // that key is found, the button keeps its default theme.
            if (parent.TryFindResource("NumericSpinnerRepeatButton", out var theme))
            {
                button.SetValue(StyledElement.ThemeProperty, theme as ControlTheme, BindingPriority.Template);
            }

            var icon = new MaterialIcon();
            icon.SetValue(MaterialIcon.KindProperty, kind, BindingPriority.Template);
            icon.SetValue(Layoutable.HeightProperty, 24d, BindingPriority.Template);
            icon.SetValue(Layoutable.WidthProperty, 24d, BindingPriority.Template);
            button.Content = icon;

            return button;
        }
    }
}
