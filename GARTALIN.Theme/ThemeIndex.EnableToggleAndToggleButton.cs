#pragma warning disable 1587
#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 219
#pragma warning disable 105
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

            public static unsafe object BuildToggleButtonTheme(global::System.IServiceProvider param)
            {
                CompiledAvaloniaXaml.XamlIlContext.Context<ThemeIndex> ctx = CreateContext(param);
                var obj = new global::Avalonia.Styling.ControlTheme();
                var obj2 = (global::Avalonia.Styling.ControlTheme)(obj);
                ctx.PushParent(obj2);
                obj2.TargetType = typeof(global::Avalonia.Controls.Primitives.ToggleButton);
                var obj3 = (global::Avalonia.Styling.ControlTheme)obj;
                var obj4 = (global::Avalonia.Styling.ControlTheme)(obj3);
                var obj5 = new global::Avalonia.Styling.Setter();
                var obj6 = (global::Avalonia.Styling.Setter)(obj5);
                ctx.PushParent(obj6);
                obj6.Property = ((global::Avalonia.AvaloniaProperty)((global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush>)Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty));
                var obj7 = (global::Avalonia.Styling.Setter)obj6;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                obj7.Value = ((global::Avalonia.Data.IBinding)(new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(((object)("ButtonDefault")))).ProvideValue(ctx));
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                ((global::Avalonia.Styling.StyleBase)(obj4)).Add((global::Avalonia.Styling.SetterBase)(global::Avalonia.Styling.Setter)(obj5));
                var obj8 = (global::Avalonia.Styling.ControlTheme)obj4;
                var obj9 = new global::Avalonia.Styling.Setter();
                var obj10 = (global::Avalonia.Styling.Setter)(obj9);
                ctx.PushParent(obj10);
                obj10.Property = ((global::Avalonia.AvaloniaProperty)((global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush>)Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty));
                var obj11 = (global::Avalonia.Styling.Setter)obj10;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                obj11.Value = ((global::Avalonia.Data.IBinding)(new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(((object)("LightBackground")))).ProvideValue(ctx));
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                ((global::Avalonia.Styling.StyleBase)(obj8)).Add((global::Avalonia.Styling.SetterBase)(global::Avalonia.Styling.Setter)(obj9));
                var obj12 = (global::Avalonia.Styling.ControlTheme)obj4;
                var obj13 = new global::Avalonia.Styling.Setter();
                var obj14 = (global::Avalonia.Styling.Setter)(obj13);
                obj14.Property = ((global::Avalonia.AvaloniaProperty)((global::Avalonia.StyledProperty<global::Avalonia.Thickness>)Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty));
                obj14.Value = (new global::Avalonia.Thickness(((double)(2)), ((double)(2)), ((double)(2)), ((double)(2))));
                ((global::Avalonia.Styling.StyleBase)(obj12)).Add((global::Avalonia.Styling.SetterBase)(global::Avalonia.Styling.Setter)(obj13));
                var obj66 = (global::Avalonia.Styling.ControlTheme)obj4;
                var obj67 = new global::Avalonia.Styling.Setter();
                var obj68 = (global::Avalonia.Styling.Setter)(obj67);
                obj68.Property = ((global::Avalonia.AvaloniaProperty)((global::Avalonia.StyledProperty<global::Avalonia.CornerRadius>)Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty));
                obj68.Value = (new global::Avalonia.CornerRadius(((double)(5)), ((double)(5)), ((double)(5)), ((double)(5))));
                ((global::Avalonia.Styling.StyleBase)(obj66)).Add((global::Avalonia.Styling.SetterBase)(global::Avalonia.Styling.Setter)(obj67));
                var obj15 = (global::Avalonia.Styling.ControlTheme)obj4;
                var obj16 = new global::Avalonia.Styling.Setter();
                var obj17 = (global::Avalonia.Styling.Setter)(obj16);
                ctx.PushParent(obj17);
                obj17.Property = ((global::Avalonia.AvaloniaProperty)((global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush>)Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty));
                var obj18 = (global::Avalonia.Styling.Setter)obj17;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                obj18.Value = ((global::Avalonia.Data.IBinding)(new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(((object)("Text")))).ProvideValue(ctx));
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                ((global::Avalonia.Styling.StyleBase)(obj15)).Add((global::Avalonia.Styling.SetterBase)(global::Avalonia.Styling.Setter)(obj16));
                var obj19 = (global::Avalonia.Styling.ControlTheme)obj4;
                var obj20 = new global::Avalonia.Styling.Setter();
                var obj21 = (global::Avalonia.Styling.Setter)(obj20);
                obj21.Property = ((global::Avalonia.AvaloniaProperty)((global::Avalonia.StyledProperty<global::Avalonia.Layout.HorizontalAlignment>)Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty));
                obj21.Value = (global::Avalonia.Layout.HorizontalAlignment.Center);
                ((global::Avalonia.Styling.StyleBase)(obj19)).Add((global::Avalonia.Styling.SetterBase)(global::Avalonia.Styling.Setter)(obj20));
                var obj22 = (global::Avalonia.Styling.ControlTheme)obj4;
                var obj23 = new global::Avalonia.Styling.Setter();
                var obj24 = (global::Avalonia.Styling.Setter)(obj23);
                obj24.Property = ((global::Avalonia.AvaloniaProperty)((global::Avalonia.StyledProperty<global::Avalonia.Layout.VerticalAlignment>)Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty));
                obj24.Value = (global::Avalonia.Layout.VerticalAlignment.Center);
                ((global::Avalonia.Styling.StyleBase)(obj22)).Add((global::Avalonia.Styling.SetterBase)(global::Avalonia.Styling.Setter)(obj23));
                var obj25 = (global::Avalonia.Styling.ControlTheme)obj4;
                var obj26 = new global::Avalonia.Styling.Setter();
                var obj27 = (global::Avalonia.Styling.Setter)(obj26);
                obj27.Property = ((global::Avalonia.AvaloniaProperty)((global::Avalonia.StyledProperty<global::Avalonia.Thickness>)Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty));
                obj27.Value = (new global::Avalonia.Thickness(((double)(20)), ((double)(8)), ((double)(20)), ((double)(8))));
                ((global::Avalonia.Styling.StyleBase)(obj25)).Add((global::Avalonia.Styling.SetterBase)(global::Avalonia.Styling.Setter)(obj26));
                var obj28 = (global::Avalonia.Styling.ControlTheme)obj4;
                var obj29 = new global::Avalonia.Styling.Setter();
                var obj30 = (global::Avalonia.Styling.Setter)(obj29);
                ctx.PushParent(obj30);
                obj30.Property = ((global::Avalonia.AvaloniaProperty)((global::Avalonia.StyledProperty<global::Avalonia.Controls.Templates.IControlTemplate>)Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty));
                var obj31 = (global::Avalonia.Styling.Setter)obj30;
                var obj32 = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
                var obj33 = (global::Avalonia.Markup.Xaml.Templates.ControlTemplate)(obj32);
                ctx.PushParent(obj33);
                obj33.Content = (object)global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>(
                (IntPtr)(delegate* managed<global::System.IServiceProvider, object>)&global::GARTALIN.Theme.ThemeIndex.XamlBuilders.BuildToggleButtonPresenter,
                ctx);
                ctx.PopParent();
                obj31.Value = (object)(global::Avalonia.Markup.Xaml.Templates.ControlTemplate)(obj32);
                ctx.PopParent();
                ((global::Avalonia.Styling.StyleBase)(obj28)).Add((global::Avalonia.Styling.SetterBase)(global::Avalonia.Styling.Setter)(obj29));
                var obj34 = (global::Avalonia.Styling.ControlTheme)obj4;
                var obj35 = new global::Avalonia.Styling.Style();
                var obj36 = (global::Avalonia.Styling.Style)(obj35);
                ctx.PushParent(obj36);
                obj36.Selector = ((global::Avalonia.Styling.Selector)(global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)(Avalonia.Styling.Selectors.Nesting(null)), 
":checked")));
                var obj37 = (global::Avalonia.Styling.Style)obj36;
                var obj38 = (global::Avalonia.Styling.Style)(obj37);
                var obj39 = new global::Avalonia.Styling.Setter();
                var obj40 = (global::Avalonia.Styling.Setter)(obj39);
                ctx.PushParent(obj40);
                obj40.Property = ((global::Avalonia.AvaloniaProperty)((global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush>)Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty));
                var obj41 = (global::Avalonia.Styling.Setter)obj40;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                obj41.Value = ((global::Avalonia.Data.IBinding)(new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(((object)("DipSwitchBackground")))).ProvideValue(ctx));
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                ((global::Avalonia.Styling.StyleBase)(obj38)).Add((global::Avalonia.Styling.SetterBase)(global::Avalonia.Styling.Setter)(obj39));
                var obj42 = (global::Avalonia.Styling.Style)obj37;
                var obj43 = new global::Avalonia.Styling.Setter();
                var obj44 = (global::Avalonia.Styling.Setter)(obj43);
                ctx.PushParent(obj44);
                obj44.Property = ((global::Avalonia.AvaloniaProperty)((global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush>)Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty));
                var obj45 = (global::Avalonia.Styling.Setter)obj44;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                obj45.Value = ((global::Avalonia.Data.IBinding)(new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(((object)("DarkBackground")))).ProvideValue(ctx));
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                ((global::Avalonia.Styling.StyleBase)(obj42)).Add((global::Avalonia.Styling.SetterBase)(global::Avalonia.Styling.Setter)(obj43));
                var obj46 = (global::Avalonia.Styling.Style)obj37;
                var obj47 = new global::Avalonia.Styling.Setter();
                var obj48 = (global::Avalonia.Styling.Setter)(obj47);
                ctx.PushParent(obj48);
                obj48.Property = ((global::Avalonia.AvaloniaProperty)((global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush>)Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty));
                var obj49 = (global::Avalonia.Styling.Setter)obj48;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                obj49.Value = ((global::Avalonia.Data.IBinding)(new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(((object)("LightBackground")))).ProvideValue(ctx));
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                ((global::Avalonia.Styling.StyleBase)(obj46)).Add((global::Avalonia.Styling.SetterBase)(global::Avalonia.Styling.Setter)(obj47));
                ctx.PopParent();
                ((global::Avalonia.Styling.StyleBase)(obj34)).Add((global::Avalonia.Styling.IStyle)(global::Avalonia.Styling.Style)(obj35));
                var obj50 = (global::Avalonia.Styling.ControlTheme)obj4;
                var obj51 = new global::Avalonia.Styling.Style();
                var obj52 = (global::Avalonia.Styling.Style)(obj51);
                ctx.PushParent(obj52);
                obj52.Selector = ((global::Avalonia.Styling.Selector)(global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)(Avalonia.Styling.Selectors.Nesting(null)), 
":pointerover")));
                var obj53 = (global::Avalonia.Styling.Style)obj52;
                var obj54 = (global::Avalonia.Styling.Style)(obj53);
                var obj55 = new global::Avalonia.Styling.Setter();
                var obj56 = (global::Avalonia.Styling.Setter)(obj55);
                ctx.PushParent(obj56);
                obj56.Property = ((global::Avalonia.AvaloniaProperty)((global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush>)Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty));
                var obj57 = (global::Avalonia.Styling.Setter)obj56;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                obj57.Value = ((global::Avalonia.Data.IBinding)(new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(((object)("ButtonDefaultHover")))).ProvideValue(ctx));
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                ((global::Avalonia.Styling.StyleBase)(obj54)).Add((global::Avalonia.Styling.SetterBase)(global::Avalonia.Styling.Setter)(obj55));
                ctx.PopParent();
                ((global::Avalonia.Styling.StyleBase)(obj50)).Add((global::Avalonia.Styling.IStyle)(global::Avalonia.Styling.Style)(obj51));
                var obj58 = (global::Avalonia.Styling.ControlTheme)obj4;
                var obj59 = new global::Avalonia.Styling.Style();
                var obj60 = (global::Avalonia.Styling.Style)(obj59);
                ctx.PushParent(obj60);
                obj60.Selector = ((global::Avalonia.Styling.Selector)(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)(global::Avalonia.Styling.Selectors.Nesting(null)), 
 ":checked"), ":pointerover")));
                var obj61 = (global::Avalonia.Styling.Style)obj60;
                var obj62 = (global::Avalonia.Styling.Style)(obj61);
                var obj63 = new global::Avalonia.Styling.Setter();
                var obj64 = (global::Avalonia.Styling.Setter)(obj63);
                ctx.PushParent(obj64);
                obj64.Property = ((global::Avalonia.AvaloniaProperty)((global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush>)Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty));
                var obj65 = (global::Avalonia.Styling.Setter)obj64;
                ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.SetterValueProperty();
                obj65.Value = ((global::Avalonia.Data.IBinding)(new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(((object)("PrimaryColorGradient")))).ProvideValue(ctx));
                ctx.ProvideTargetProperty = null;
                ctx.PopParent();
                ((global::Avalonia.Styling.StyleBase)(obj62)).Add((global::Avalonia.Styling.SetterBase)(global::Avalonia.Styling.Setter)(obj63));
                ctx.PopParent();
                ((global::Avalonia.Styling.StyleBase)(obj58)).Add((global::Avalonia.Styling.IStyle)(global::Avalonia.Styling.Style)(obj59));
                ctx.PopParent();
                return (global::Avalonia.Styling.ControlTheme)(obj);
            }
        }
    }
}
