namespace GARTALIN.Theme
{
    using System;
    using System.ComponentModel;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Documents;
    using Avalonia.Controls.Presenters;
    using Avalonia.Controls.Primitives;
    using Avalonia.Data;
    using Avalonia.Layout;
    using Avalonia.Media;
    using Avalonia.Styling;
    using Avalonia.Markup.Xaml.MarkupExtensions;
    using Avalonia.Markup.Xaml.Templates;
    using Avalonia.Markup.Xaml.XamlIl.Runtime;
    using Material.Icons;
    using Material.Icons.Avalonia;

    public partial class ThemeIndex : Styles
    {
        private partial class XamlBuilders
        {
            public static object BuildEnableToggleTemplate(IServiceProvider serviceProvider)
            {
                var ctx = CreateContext(serviceProvider);
                var grid = new Grid();
                ctx.IntermediateRoot = grid;
                ((ISupportInitialize)grid).BeginInit();
                ctx.PushParent(grid);
                var knobColumn = new ColumnDefinition();
                knobColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0, GridUnitType.Auto), BindingPriority.Template);
                grid.ColumnDefinitions.Add(knobColumn);
                var contentColumn = new ColumnDefinition();
                contentColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0, GridUnitType.Auto), BindingPriority.Template);
                grid.ColumnDefinitions.Add(contentColumn);

                var contentPresenter = new ContentPresenter();
                ((ISupportInitialize)contentPresenter).BeginInit();
                grid.Children.Add(contentPresenter);
                ctx.PushParent(contentPresenter);
                contentPresenter.Name = "PART_ContentPresenter";
                ctx.AvaloniaNameScope.Register("PART_ContentPresenter", contentPresenter);
                contentPresenter.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                CompiledAvaloniaXaml.XamlDynamicSetters.SetContent(contentPresenter, BindingPriority.Template, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
                AvaloniaObjectExtensions.Bind(contentPresenter, ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty).ProvideValue(), null);
                contentPresenter.SetValue(ContentPresenter.RecognizesAccessKeyProperty, true, BindingPriority.Template);
                AvaloniaObjectExtensions.Bind(contentPresenter, TextElement.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty).ProvideValue(), null);
                ctx.ProvideTargetProperty = TextElement.FontFamilyProperty;
                var fontFamilyBinding = new DynamicResourceExtension("Montserrat").ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                AvaloniaObjectExtensions.Bind(contentPresenter, TextElement.FontFamilyProperty, fontFamilyBinding, null);
                contentPresenter.SetValue(TextElement.FontSizeProperty, 22d, BindingPriority.Template);
                contentPresenter.SetValue(TextElement.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                contentPresenter.SetValue(ContentPresenter.TextAlignmentProperty, TextAlignment.Left, BindingPriority.Template);
                contentPresenter.SetValue(ContentPresenter.VerticalContentAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                ctx.PopParent();
                ((ISupportInitialize)contentPresenter).EndInit();

                var switchKnob = new Canvas();
                ((ISupportInitialize)switchKnob).BeginInit();
                grid.Children.Add(switchKnob);
                ctx.PushParent(switchKnob);
                switchKnob.Name = "PART_SwitchKnob";
                ctx.AvaloniaNameScope.Register("PART_SwitchKnob", switchKnob);
                switchKnob.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                switchKnob.SetValue(Layoutable.MarginProperty, new Thickness(5, 5, 5, 5), BindingPriority.Template);
                switchKnob.SetValue(Layoutable.WidthProperty, 25d, BindingPriority.Template);
                switchKnob.SetValue(Layoutable.HeightProperty, 25d, BindingPriority.Template);
                switchKnob.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);
                switchKnob.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                var switchBackground = new Border();
                ((ISupportInitialize)switchBackground).BeginInit();
                switchKnob.Children.Add(switchBackground);
                ctx.PushParent(switchBackground);
                switchBackground.Name = "SwitchBackground";
                ctx.AvaloniaNameScope.Register("SwitchBackground", switchBackground);
                switchBackground.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);
                switchBackground.SetValue(Border.BorderThicknessProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);
                switchBackground.SetValue(Layoutable.WidthProperty, 25d, BindingPriority.Template);
                switchBackground.SetValue(Layoutable.HeightProperty, 25d, BindingPriority.Template);
                ctx.ProvideTargetProperty = Border.BorderBrushProperty;
                var borderBrushBinding = new DynamicResourceExtension("LightBackground").ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                AvaloniaObjectExtensions.Bind(switchBackground, Border.BorderBrushProperty, borderBrushBinding, null);
                switchBackground.SetValue(Border.BackgroundProperty, Brushes.Transparent, BindingPriority.Template);
                switchBackground.SetValue(Border.CornerRadiusProperty, new CornerRadius(0, 0, 0, 0), BindingPriority.Template);
                switchBackground.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);
                ctx.PopParent();
                ((ISupportInitialize)switchBackground).EndInit();

                var knobIcon = new MaterialIcon();
                ((ISupportInitialize)knobIcon).BeginInit();
                switchKnob.Children.Add(knobIcon);
                knobIcon.SetValue(MaterialIcon.KindProperty, MaterialIconKind.Circle, BindingPriority.Template);
                knobIcon.SetValue(Layoutable.WidthProperty, 25d, BindingPriority.Template);
                knobIcon.SetValue(Layoutable.HeightProperty, 25d, BindingPriority.Template);
                ((ISupportInitialize)knobIcon).EndInit();

                var switchKnobBorder = new Border();
                ((ISupportInitialize)switchKnobBorder).BeginInit();
                switchKnob.Children.Add(switchKnobBorder);
                switchKnobBorder.Name = "SwitchKnob";
                ctx.AvaloniaNameScope.Register("SwitchKnob", switchKnobBorder);
                switchKnobBorder.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                ((ISupportInitialize)switchKnobBorder).EndInit();

                var movingKnobs = new Grid();
                ((ISupportInitialize)movingKnobs).BeginInit();
                switchKnob.Children.Add(movingKnobs);
                movingKnobs.Name = "PART_MovingKnobs";
                ctx.AvaloniaNameScope.Register("PART_MovingKnobs", movingKnobs);
                ((ISupportInitialize)movingKnobs).EndInit();
                ctx.PopParent();
                ((ISupportInitialize)switchKnob).EndInit();
                ctx.PopParent();
                ((ISupportInitialize)grid).EndInit();
                return grid;
            }

            public static unsafe object BuildToggleButtonTheme(IServiceProvider serviceProvider)
            {
                var ctx = CreateContext(serviceProvider);
                var theme = new ControlTheme();
                ctx.PushParent(theme);
                theme.TargetType = typeof(ToggleButton);

                var backgroundSetter = new Setter();
                ctx.PushParent(backgroundSetter);
                backgroundSetter.Property = TemplatedControl.BackgroundProperty;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                backgroundSetter.Value = new DynamicResourceExtension("ButtonDefault").ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                theme.Add(backgroundSetter);

                var borderBrushSetter = new Setter();
                ctx.PushParent(borderBrushSetter);
                borderBrushSetter.Property = TemplatedControl.BorderBrushProperty;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                borderBrushSetter.Value = new DynamicResourceExtension("LightBackground").ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                theme.Add(borderBrushSetter);

                var borderThicknessSetter = new Setter();
                borderThicknessSetter.Property = TemplatedControl.BorderThicknessProperty;
                borderThicknessSetter.Value = new Thickness(2, 2, 2, 2);
                theme.Add(borderThicknessSetter);

                var cornerRadiusSetter = new Setter();
                cornerRadiusSetter.Property = TemplatedControl.CornerRadiusProperty;
                cornerRadiusSetter.Value = new CornerRadius(5, 5, 5, 5);
                theme.Add(cornerRadiusSetter);

                var foregroundSetter = new Setter();
                ctx.PushParent(foregroundSetter);
                foregroundSetter.Property = TemplatedControl.ForegroundProperty;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                foregroundSetter.Value = new DynamicResourceExtension("Text").ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                theme.Add(foregroundSetter);

                var horizontalContentAlignmentSetter = new Setter();
                horizontalContentAlignmentSetter.Property = ContentControl.HorizontalContentAlignmentProperty;
                horizontalContentAlignmentSetter.Value = HorizontalAlignment.Center;
                theme.Add(horizontalContentAlignmentSetter);

                var verticalContentAlignmentSetter = new Setter();
                verticalContentAlignmentSetter.Property = ContentControl.VerticalContentAlignmentProperty;
                verticalContentAlignmentSetter.Value = VerticalAlignment.Center;
                theme.Add(verticalContentAlignmentSetter);

                var paddingSetter = new Setter();
                paddingSetter.Property = TemplatedControl.PaddingProperty;
                paddingSetter.Value = new Thickness(20, 8, 20, 8);
                theme.Add(paddingSetter);

                var templateSetter = new Setter();
                ctx.PushParent(templateSetter);
                templateSetter.Property = TemplatedControl.TemplateProperty;
                var template = new ControlTemplate();
                ctx.PushParent(template);
                template.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>(
                    (IntPtr)(delegate*<IServiceProvider, object>)&BuildToggleButtonPresenter,
                    ctx);
                ctx.PopParent();
                templateSetter.Value = template;
                ctx.PopParent();
                theme.Add(templateSetter);

                var checkedStyle = new Style();
                ctx.PushParent(checkedStyle);
                checkedStyle.Selector = Selectors.Class(Selectors.Nesting(null), ":checked");
                var checkedBackgroundSetter = new Setter();
                ctx.PushParent(checkedBackgroundSetter);
                checkedBackgroundSetter.Property = TemplatedControl.BackgroundProperty;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                checkedBackgroundSetter.Value = new DynamicResourceExtension("DipSwitchBackground").ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                checkedStyle.Add(checkedBackgroundSetter);
                var checkedForegroundSetter = new Setter();
                ctx.PushParent(checkedForegroundSetter);
                checkedForegroundSetter.Property = TemplatedControl.ForegroundProperty;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                checkedForegroundSetter.Value = new DynamicResourceExtension("DarkBackground").ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                checkedStyle.Add(checkedForegroundSetter);
                var checkedBorderBrushSetter = new Setter();
                ctx.PushParent(checkedBorderBrushSetter);
                checkedBorderBrushSetter.Property = TemplatedControl.BorderBrushProperty;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                checkedBorderBrushSetter.Value = new DynamicResourceExtension("LightBackground").ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                checkedStyle.Add(checkedBorderBrushSetter);
                ctx.PopParent();
                theme.Add(checkedStyle);

                var pointerOverStyle = new Style();
                ctx.PushParent(pointerOverStyle);
                pointerOverStyle.Selector = Selectors.Class(Selectors.Nesting(null), ":pointerover");
                var pointerOverBackgroundSetter = new Setter();
                ctx.PushParent(pointerOverBackgroundSetter);
                pointerOverBackgroundSetter.Property = TemplatedControl.BackgroundProperty;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                pointerOverBackgroundSetter.Value = new DynamicResourceExtension("ButtonDefaultHover").ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                pointerOverStyle.Add(pointerOverBackgroundSetter);
                ctx.PopParent();
                theme.Add(pointerOverStyle);

                var checkedPointerOverStyle = new Style();
                ctx.PushParent(checkedPointerOverStyle);
                checkedPointerOverStyle.Selector = Selectors.Class(Selectors.Class(Selectors.Nesting(null), ":checked"), ":pointerover");
                var checkedPointerOverBackgroundSetter = new Setter();
                ctx.PushParent(checkedPointerOverBackgroundSetter);
                checkedPointerOverBackgroundSetter.Property = TemplatedControl.BackgroundProperty;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                checkedPointerOverBackgroundSetter.Value = new DynamicResourceExtension("PrimaryColorGradient").ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                checkedPointerOverStyle.Add(checkedPointerOverBackgroundSetter);
                ctx.PopParent();
                theme.Add(checkedPointerOverStyle);
                ctx.PopParent();
                return theme;
            }
        }
    }
}
