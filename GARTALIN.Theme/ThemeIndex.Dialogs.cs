/*
 * Builds, in code rather than XAML, the visual trees used to template dialog controls.
 * BuildDialogHostContent creates the host's overlay: a dimmed backdrop plus a centred slot that
 * shows the active dialog. BuildDialogTheme returns a ControlTheme for Dialog whose template comes
 * from BuildDialogContent, which uses BuildActionButtonsPanel to lay out the action buttons. Each
 * piece binds to its templated parent through the shared TemplateBind helper. Elements with PART_
 * names are registered in the supplied name scope so they can be looked up by those names.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using GARTALIN.Controls.Dialogs;

namespace GARTALIN.Theme;

public partial class ThemeIndex : Styles
{
    /// <summary>
    /// Wraps TemplateBinding so a property of the templated parent can be bound in one call; the
    /// optional converter reshapes the value, e.g. StringConverters.IsNotNullOrEmpty turns the
    /// Title string into a visibility bool.
    /// </summary>
    private static IBinding TemplateBind(AvaloniaProperty property, IValueConverter? converter = null) =>
        new TemplateBinding(property) { Converter = converter };

    /// <summary>
    /// The root Panel stacks its children in one cell, so adding the backdrop before the dialog
    /// content makes the dialog draw on top of it.
    /// </summary>
    private static Control BuildDialogHostContent(INameScope nameScope)
    {
        var root = new Panel();

        var background = new Border();
        root.Children.Add(background);
        background.Name = "PART_DialogBackground";
        nameScope.Register("PART_DialogBackground", background);
        // Visibility and hit testing both follow IsDialogOpen, so while a dialog is open the
        // stretched backdrop receives pointer input over the area it covers, and when closed it is
        // neither drawn nor hit.
        background.Bind(Visual.IsVisibleProperty, TemplateBind(DialogHost.IsDialogOpenProperty));
        background.Bind(InputElement.IsHitTestVisibleProperty, TemplateBind(DialogHost.IsDialogOpenProperty));
        // Template priority matches how XAML templates set values, so local values set on the
        // element still win.
        background.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
        background.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch, BindingPriority.Template);
        background.Bind(Border.BackgroundProperty, new DynamicResourceExtension("DarkBackground"));
        // The dim level comes from the host's BackgroundOpacity, while the colour comes from the
        // DarkBackground resource and follows theme changes.
        background.Bind(Visual.OpacityProperty, TemplateBind(DialogHost.BackgroundOpacityProperty));

        var dialogContent = new ContentControl();
        root.Children.Add(dialogContent);
        dialogContent.Name = "PART_DialogContent";
        nameScope.Register("PART_DialogContent", dialogContent);
        dialogContent.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
        dialogContent.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        dialogContent.SetValue(Visual.ClipToBoundsProperty, false, BindingPriority.Template);
        dialogContent.Bind(ContentControl.ContentProperty, TemplateBind(DialogHost.ActiveDialogProperty));
        // When Margin, Opacity or RenderTransform change on this slot, each animates over 250 ms;
        // margin and transform use CircularEaseOut, while opacity, with no easing set, uses the
        // transition's default easing.
        dialogContent.SetValue(Animatable.TransitionsProperty, new Transitions
        {
            new ThicknessTransition
            {
                Property = Layoutable.MarginProperty,
                Duration = TimeSpan.FromMilliseconds(250),
                Easing = new CircularEaseOut()
            },
            new DoubleTransition
            {
                Property = Visual.OpacityProperty,
                Duration = TimeSpan.FromMilliseconds(250)
            },
            new TransformOperationsTransition
            {
                Property = Visual.RenderTransformProperty,
                Duration = TimeSpan.FromMilliseconds(250),
                Easing = new CircularEaseOut()
            }
        }, BindingPriority.Template);

        return root;
    }

    /// <summary>
    /// Colours come from dynamic resources, so the dialog follows theme switches at runtime; the
    /// template is built per control through the FuncControlTemplate callback.
    /// </summary>
    private static ControlTheme BuildDialogTheme()
    {
        return new ControlTheme(typeof(Dialog))
        {
            Setters =
            {
                new Setter(Visual.ClipToBoundsProperty, false),
                new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("DarkBackground")),
                new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Text")),
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2, 2, 2, 2)),
                new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("LightBackground")),
                new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate((_, scope) => BuildDialogContent(scope)))
            },
            Children =
            {
                new Style(x => x.Nesting().Template().OfType<ContentPresenter>())
                {
                    // Targets the ContentPresenter inside this Dialog's template and caps it at
                    // 500 wide, so long text wraps (TextWrapping.Wrap is set on that presenter)
                    // instead of widening the dialog.
                    Setters =
                    {
                        new Setter(Layoutable.MaxWidthProperty, 500d)
                    }
                }
            }
        };
    }

    /// <summary>
    /// The Panel holds two alternative layouts in the same cell: the title/content/buttons grid and
    /// the view-model content, whose visibilities are the negation of each other via
    /// IsViewModelOnly.
    /// </summary>
    private static Control BuildDialogContent(INameScope nameScope)
    {
        var border = new Border();
        border.SetValue(Border.CornerRadiusProperty, new CornerRadius(10, 10, 10, 10), BindingPriority.Template);
        border.Bind(Border.BackgroundProperty, TemplateBind(TemplatedControl.BackgroundProperty));
        border.Bind(Visual.OpacityProperty, TemplateBind(Visual.OpacityProperty));
        border.Bind(Border.BorderThicknessProperty, TemplateBind(TemplatedControl.BorderThicknessProperty));
        border.Bind(Border.BorderBrushProperty, TemplateBind(TemplatedControl.BorderBrushProperty));

        var panel = new Panel();
        border.Child = panel;

        var grid = new Grid();
        panel.Children.Add(grid);
        // The ! prefix negates IsViewModelOnly, which the TemplateBind helper cannot express, so
        // an ordinary binding to the templated parent is used instead.
        grid.Bind(Visual.IsVisibleProperty, new Binding("!IsViewModelOnly")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
        });
        grid.SetValue(Layoutable.MarginProperty, new Thickness(20, 20, 20, 20), BindingPriority.Template);
        grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

        var title = new TextBlock();
        grid.Children.Add(title);
        title.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
        title.Classes.Add("h2");
        title.SetValue(Layoutable.MarginProperty, new Thickness(8, 0, 0, 0), BindingPriority.Template);
        // With a null or empty title the TextBlock is hidden, so its Auto row measures to zero
        // height.
        title.Bind(Visual.IsVisibleProperty, TemplateBind(Dialog.TitleProperty, StringConverters.IsNotNullOrEmpty));
        title.Bind(TextBlock.TextProperty, TemplateBind(Dialog.TitleProperty));

        var contentPresenter = new ContentPresenter();
        grid.Children.Add(contentPresenter);
        contentPresenter.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
        // Registered under this name so the presenter can be found by name in the template's name
        // scope.
        contentPresenter.Name = "PART_ContentPresenter";
        nameScope.Register("PART_ContentPresenter", contentPresenter);
        contentPresenter.Bind(ContentPresenter.ContentProperty, TemplateBind(ContentControl.ContentProperty));
        contentPresenter.SetValue(Layoutable.MarginProperty, new Thickness(10, 10, 10, 10), BindingPriority.Template);
        contentPresenter.Bind(ContentPresenter.ContentTemplateProperty, TemplateBind(ContentControl.ContentTemplateProperty));
        contentPresenter.SetValue(ContentPresenter.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);

        var actionButtons = new ItemsControl();
        grid.Children.Add(actionButtons);
        actionButtons.SetValue(Grid.RowProperty, 2, BindingPriority.Template);
        actionButtons.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
        // Each item in ActionButtons is shown through this ItemsControl, laid out by the panel
        // below and pushed to the right edge.
        actionButtons.Bind(ItemsControl.ItemsSourceProperty, TemplateBind(Dialog.ActionButtonsProperty));
        // The FuncTemplate calls BuildActionButtonsPanel to create the items panel.
        actionButtons.SetValue(ItemsControl.ItemsPanelProperty, new FuncTemplate<Panel?>(BuildActionButtonsPanel), BindingPriority.Template);

        // Used only when IsViewModelOnly is true: the ViewModel object itself becomes the content,
        // with a 10-unit margin instead of the grid's 20.
        var viewModelContent = new ContentControl();
        panel.Children.Add(viewModelContent);
        viewModelContent.Bind(Visual.IsVisibleProperty, TemplateBind(Dialog.IsViewModelOnlyProperty));
        viewModelContent.Bind(ContentControl.ContentProperty, TemplateBind(Dialog.ViewModelProperty));
        viewModelContent.SetValue(Layoutable.MarginProperty, new Thickness(10, 10, 10, 10), BindingPriority.Template);

        return border;
    }

    /// <summary>
    /// Lays the buttons in a horizontal row with 10 units between neighbours and a 5-unit margin
    /// around the whole row.
    /// </summary>
    private static Panel BuildActionButtonsPanel()
    {
        var stackPanel = new StackPanel();
        stackPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
        stackPanel.SetValue(StackPanel.SpacingProperty, 10d, BindingPriority.Template);
        stackPanel.SetValue(Layoutable.MarginProperty, new Thickness(5, 5, 5, 5), BindingPriority.Template);
        return stackPanel;
    }
}
