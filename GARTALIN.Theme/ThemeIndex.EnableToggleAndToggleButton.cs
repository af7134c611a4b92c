#pragma warning disable 1587
#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 219
#pragma warning disable 105
namespace GARTALIN.Theme
{
    using System;
    using System.ComponentModel;
    using global::Avalonia;
    using global::Avalonia.Controls;
    using global::Avalonia.Controls.Metadata;
    using global::Avalonia.Controls.Primitives;
    using global::Avalonia.Data;
    using global::Avalonia.Input;
    using global::Avalonia.Layout;
    using global::Avalonia.Media;
    using global::Avalonia.Media.Imaging;
    using global::Avalonia.Media.Transformation;
    using global::Avalonia.Platform;
    using global::Avalonia.Styling;
    using global::Avalonia.Data.Converters;
    using Avalonia.Markup.Xaml.MarkupExtensions;
    using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
    using Avalonia.Markup.Xaml.Styling;
    using Avalonia.Markup.Xaml.Templates;

    public partial class ThemeIndex: global::Avalonia.Styling.Styles
    {
        private partial class XamlBuilders
        {
            public static object BuildEnableToggleTemplate(global::System.IServiceProvider param)
            {
                CompiledAvaloniaXaml.XamlIlContext.Context<ThemeIndex> ctx = CreateContext(param);
                ctx.IntermediateRoot = new global::Avalonia.Controls.Grid();
                var obj = ctx.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)(obj)).BeginInit();
                var obj2 = (global::Avalonia.Controls.Grid)(obj);
                ctx.PushParent(obj2);
                var children = obj2.Children;
                var obj3 = (global::Avalonia.Controls.Grid)(obj);
                var obj4 = (global::Avalonia.Controls.Grid)(obj);
                var children2 = obj4.ColumnDefinitions;
                var obj5 = new global::Avalonia.Controls.ColumnDefinition();
                ((global::Avalonia.AvaloniaObject)(obj5)).SetValue<global::Avalonia.Controls.GridLength>(global::Avalonia.Controls.ColumnDefinition.WidthProperty, 
 new global::Avalonia.Controls.GridLength(((double)(0)), global::Avalonia.Controls.GridUnitType.Auto), global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)children2).Add((global::Avalonia.Controls.ColumnDefinition)obj5);
                var children3 = obj3.ColumnDefinitions;
                var obj6 = new global::Avalonia.Controls.ColumnDefinition();
                ((global::Avalonia.AvaloniaObject)(obj6)).SetValue<global::Avalonia.Controls.GridLength>(global::Avalonia.Controls.ColumnDefinition.WidthProperty, 
 new global::Avalonia.Controls.GridLength(((double)(0)), global::Avalonia.Controls.GridUnitType.Auto), global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)children3).Add((global::Avalonia.Controls.ColumnDefinition)obj6);
                var children4 = ((global::Avalonia.Controls.Panel)(obj2)).Children;
                var obj7 = new global::Avalonia.Controls.Presenters.ContentPresenter();
                var obj8 = (global::Avalonia.Controls.Presenters.ContentPresenter)(obj7);
                ((global::System.ComponentModel.ISupportInitialize)(obj7)).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children4).Add((global::Avalonia.Controls.Control)obj7);
                var obj9 = (global::Avalonia.Controls.Presenters.ContentPresenter)obj8;
                var obj10 = (global::Avalonia.Controls.Presenters.ContentPresenter)(obj9);
                ctx.PushParent(obj10);
                var obj11 = (global::Avalonia.Controls.Presenters.ContentPresenter)(obj10);
                ((global::Avalonia.StyledElement)(obj10)).Name = "PART_ContentPresenter";
                var obj12 = (obj10);
                ctx.AvaloniaNameScope.Register("PART_ContentPresenter", obj12);
                ((global::Avalonia.AvaloniaObject)(obj11)).SetValue<int>(global::Avalonia.Controls.Grid.ColumnProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                CompiledAvaloniaXaml.XamlDynamicSetters.SetContent(obj11, global::Avalonia.Data.BindingPriority.Template, ((global::Avalonia.Data.TemplateBinding)(new global::Avalonia.Data.TemplateBinding(
((global::Avalonia.AvaloniaProperty)(global::Avalonia.Controls.ContentControl.ContentProperty))))).ProvideValue());
                global::Avalonia.AvaloniaObjectExtensions.Bind(((global::Avalonia.AvaloniaObject)(obj11)), global::Avalonia.Controls.Presenters.ContentPresenter.ContentTemplateProperty, 
new global::Avalonia.Data.TemplateBinding(
((global::Avalonia.AvaloniaProperty)(global::Avalonia.Controls.ContentControl.ContentTemplateProperty))).ProvideValue(),
null);
                ((global::Avalonia.AvaloniaObject)(obj11)).SetValue<bool>(global::Avalonia.Controls.Presenters.ContentPresenter.RecognizesAccessKeyProperty, 
 true, global::Avalonia.Data.BindingPriority.Template);
                global::Avalonia.AvaloniaObjectExtensions.Bind(((global::Avalonia.AvaloniaObject)(obj11)), global::Avalonia.Controls.Documents.TextElement.ForegroundProperty, 
new global::Avalonia.Data.TemplateBinding(
((global::Avalonia.AvaloniaProperty)(global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty))).ProvideValue(),
null);
                ctx.ProvideTargetProperty = global::Avalonia.Controls.Documents.TextElement.FontFamilyProperty;
                var fontFamilyBinding = ((global::Avalonia.Data.IBinding)(new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(((object)("Montserrat")))).ProvideValue(ctx));
                ctx.ProvideTargetProperty = null;
                global::Avalonia.AvaloniaObjectExtensions.Bind(((global::Avalonia.AvaloniaObject)(obj11)), global::Avalonia.Controls.Documents.TextElement.FontFamilyProperty, 
fontFamilyBinding,
null);
                ((global::Avalonia.AvaloniaObject)(obj11)).SetValue<double>(global::Avalonia.Controls.Documents.TextElement.FontSizeProperty, 
 ((double)(22)), global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj11)).SetValue<global::Avalonia.Media.FontWeight>(global::Avalonia.Controls.Documents.TextElement.FontWeightProperty, 
 global::Avalonia.Media.FontWeight.SemiBold, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj11)).SetValue<global::Avalonia.Media.TextAlignment>(global::Avalonia.Controls.Presenters.ContentPresenter.TextAlignmentProperty, 
 global::Avalonia.Media.TextAlignment.Left, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj11)).SetValue<global::Avalonia.Layout.VerticalAlignment>(global::Avalonia.Controls.Presenters.ContentPresenter.VerticalContentAlignmentProperty, 
 global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(obj8)).EndInit();
                var children5 = ((global::Avalonia.Controls.Panel)(obj2)).Children;
                var obj13 = new global::Avalonia.Controls.Canvas();
                var obj14 = (global::Avalonia.Controls.Canvas)(obj13);
                ((global::System.ComponentModel.ISupportInitialize)(obj13)).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children5).Add((global::Avalonia.Controls.Control)obj13);
                var obj15 = (global::Avalonia.Controls.Canvas)obj14;
                var obj16 = (global::Avalonia.Controls.Canvas)(obj15);
                ctx.PushParent(obj16);
                var obj17 = (global::Avalonia.Controls.Canvas)(obj16);
                ((global::Avalonia.StyledElement)(obj16)).Name = "PART_SwitchKnob";
                var obj18 = (obj16);
                ctx.AvaloniaNameScope.Register("PART_SwitchKnob", obj18);
                ((global::Avalonia.AvaloniaObject)(obj17)).SetValue<int>(global::Avalonia.Controls.Grid.ColumnProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj17)).SetValue<global::Avalonia.Thickness>(global::Avalonia.Layout.Layoutable.MarginProperty, 
 new global::Avalonia.Thickness(((double)(5)), ((double)(5)), ((double)(5)), ((double)(5))), global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj17)).SetValue<double>(global::Avalonia.Layout.Layoutable.WidthProperty, 
 ((double)(25)), global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj17)).SetValue<double>(global::Avalonia.Layout.Layoutable.HeightProperty, 
 ((double)(25)), global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj17)).SetValue<global::Avalonia.Layout.HorizontalAlignment>(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, 
 global::Avalonia.Layout.HorizontalAlignment.Left, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj17)).SetValue<global::Avalonia.Layout.VerticalAlignment>(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, 
 global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                var children6 = ((global::Avalonia.Controls.Panel)(obj16)).Children;
                var obj19 = new global::Avalonia.Controls.Border();
                var obj20 = (global::Avalonia.Controls.Border)(obj19);
                ((global::System.ComponentModel.ISupportInitialize)(obj19)).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children6).Add((global::Avalonia.Controls.Control)obj19);
                var obj21 = (global::Avalonia.Controls.Border)obj20;
                var obj22 = (global::Avalonia.Controls.Border)(obj21);
                ctx.PushParent(obj22);
                var obj23 = (global::Avalonia.Controls.Border)(obj22);
                ((global::Avalonia.StyledElement)(obj22)).Name = "SwitchBackground";
                var obj24 = (obj22);
                ctx.AvaloniaNameScope.Register("SwitchBackground", obj24);
                ((global::Avalonia.AvaloniaObject)(obj23)).SetValue<global::Avalonia.Layout.HorizontalAlignment>(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, 
 global::Avalonia.Layout.HorizontalAlignment.Left, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj23)).SetValue<global::Avalonia.Thickness>(global::Avalonia.Controls.Border.BorderThicknessProperty, 
 new global::Avalonia.Thickness(((double)(0)), ((double)(0)), ((double)(0)), ((double)(0))), global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj23)).SetValue<double>(global::Avalonia.Layout.Layoutable.WidthProperty, 
 ((double)(25)), global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj23)).SetValue<double>(global::Avalonia.Layout.Layoutable.HeightProperty, 
 ((double)(25)), global::Avalonia.Data.BindingPriority.Template);
                ctx.ProvideTargetProperty = global::Avalonia.Controls.Border.BorderBrushProperty;
                var borderBrushBinding = ((global::Avalonia.Data.IBinding)(new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(((object)("LightBackground")))).ProvideValue(ctx));
                ctx.ProvideTargetProperty = null;
                global::Avalonia.AvaloniaObjectExtensions.Bind(((global::Avalonia.AvaloniaObject)(obj23)), global::Avalonia.Controls.Border.BorderBrushProperty, 
borderBrushBinding,
null);
                ((global::Avalonia.AvaloniaObject)(obj23)).SetValue<global::Avalonia.Media.IBrush>(global::Avalonia.Controls.Border.BackgroundProperty, 
 new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(((uint)(16777215))), global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj23)).SetValue<global::Avalonia.CornerRadius>(global::Avalonia.Controls.Border.CornerRadiusProperty, 
 new global::Avalonia.CornerRadius(((double)(0)), ((double)(0)), ((double)(0)), ((double)(0))), global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj23)).SetValue<bool>(global::Avalonia.Visual.ClipToBoundsProperty, 
 true, global::Avalonia.Data.BindingPriority.Template);
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(obj21)).EndInit();
                var children7 = ((global::Avalonia.Controls.Panel)(obj16)).Children;
                var obj25 = new global::Material.Icons.Avalonia.MaterialIcon();
                var obj26 = (global::Material.Icons.Avalonia.MaterialIcon)(obj25);
                ((global::System.ComponentModel.ISupportInitialize)(obj25)).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children7).Add((global::Avalonia.Controls.Control)obj25);
                var obj27 = (global::Material.Icons.Avalonia.MaterialIcon)obj26;
                var obj28 = (global::Material.Icons.Avalonia.MaterialIcon)(obj27);
                ((global::Avalonia.AvaloniaObject)(obj28)).SetValue<global::Material.Icons.MaterialIconKind>(global::Material.Icons.Avalonia.MaterialIcon.KindProperty, 
 global::Material.Icons.MaterialIconKind.Circle, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj28)).SetValue<double>(global::Avalonia.Layout.Layoutable.WidthProperty, 
 ((double)(25)), global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(obj28)).SetValue<double>(global::Avalonia.Layout.Layoutable.HeightProperty, 
 ((double)(25)), global::Avalonia.Data.BindingPriority.Template);
                ((global::System.ComponentModel.ISupportInitialize)(obj26)).EndInit();
                var children8 = ((global::Avalonia.Controls.Panel)(obj16)).Children;
                var obj29 = new global::Avalonia.Controls.Border();
                var obj30 = (global::Avalonia.Controls.Border)(obj29);
                ((global::System.ComponentModel.ISupportInitialize)(obj29)).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children8).Add((global::Avalonia.Controls.Control)obj29);
                var obj31 = (global::Avalonia.Controls.Border)obj30;
                var obj32 = (global::Avalonia.Controls.Border)(obj31);
                ((global::Avalonia.StyledElement)(obj32)).Name = "SwitchKnob";
                var obj33 = (obj32);
                ctx.AvaloniaNameScope.Register("SwitchKnob", obj33);
                ((global::Avalonia.AvaloniaObject)(obj32)).SetValue<bool>(global::Avalonia.Visual.IsVisibleProperty, 
 false, global::Avalonia.Data.BindingPriority.Template);
                ((global::System.ComponentModel.ISupportInitialize)(obj31)).EndInit();
                var children9 = ((global::Avalonia.Controls.Panel)(obj16)).Children;
                var obj34 = new global::Avalonia.Controls.Grid();
                var obj35 = (global::Avalonia.Controls.Grid)(obj34);
                ((global::System.ComponentModel.ISupportInitialize)(obj34)).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children9).Add((global::Avalonia.Controls.Control)obj34);
                var obj36 = (global::Avalonia.Controls.Grid)obj35;
                var obj37 = (global::Avalonia.Controls.Grid)(obj36);
                ((global::Avalonia.StyledElement)(obj37)).Name = "PART_MovingKnobs";
                var obj38 = (obj37);
                ctx.AvaloniaNameScope.Register("PART_MovingKnobs", obj38);
                ((global::System.ComponentModel.ISupportInitialize)(obj35)).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(obj14)).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(obj)).EndInit();
                return obj;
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
