/*
 * Builds the control themes for Toast and ToastHost in code rather than in markup. The Toast
 * theme's template nests a named outer border, a rounded and themed frame, and a dock layout: an
 * icon on the left, then a column with the title on top, the action buttons at the bottom and the
 * body content filling the space between. Every visible part reads its values from the Toast
 * through template bindings. The ToastHost theme only lays out its items in a dock panel.
 */
using Avalonia;
using GARTALIN.Controls.Toasts;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Material.Icons.Avalonia;

namespace GARTALIN.Theme;

public partial class ThemeIndex : Styles
{
    #region Toast

    /// <summary>
    /// Built when Resources first looks up the Toast key; keying the theme by the control's type
    /// makes it the default theme for every Toast that sets no theme of its own.
    /// </summary>
    private static ControlTheme BuildToastTheme(IServiceProvider? _)
    {
        // The first discard parameter is the templated Toast itself; only the name scope is used,
        // so the border below can be registered in it.
        return new ControlTheme(typeof(Toast))
        {
            Setters =
            {
                new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Toast>((_, scope) => new Panel
                {
                    Children =
                    {
                        new Border
                        {
                            // Registering this border in the template's name scope lets it be
                            // found as PART_ToastBorder once the template is applied; its width is
                            // held between 300 and 400, so longer text wraps instead of widening
                            // the toast.
                            Name = "PART_ToastBorder",
                            MinWidth = 300,
                            MaxWidth = 400,
                            Child = new Panel
                            {
                                Children =
                                {
                                    new Border
                                    {
                                        // The background and border brushes are dynamic resource
                                        // bindings, so they follow changes to the Background and
                                        // LightBackground resources at runtime. ClipToBounds keeps
                                        // child content from drawing outside the frame.
                                        ClipToBounds = true,
                                        CornerRadius = new CornerRadius(15),
                                        Padding = new Thickness(5),
                                        [!Border.BackgroundProperty] = new DynamicResourceExtension("Background"),
                                        [!Border.BorderBrushProperty] = new DynamicResourceExtension("LightBackground"),
                                        BorderThickness = new Thickness(2),
                                        Child = new DockPanel
                                        {
                                            HorizontalAlignment = HorizontalAlignment.Stretch,
                                            LastChildFill = true,
                                            Children =
                                            {
                                                new Border
                                                {
                                                    // This icon box sets no DockPanel.Dock, so it docks
                                                    // left, and LastChildFill gives the text column all
                                                    // remaining width. Its right margin of -10 cancels
                                                    // the text column's left margin of 10. The net gap
                                                    // is 0, and the title's own 8 left margin becomes
                                                    // its only indent.
                                                    Width = 40,
                                                    Height = 40,
                                                    Margin = new Thickness(5,0, -10,0),
                                                    HorizontalAlignment = HorizontalAlignment.Left,
                                                    VerticalAlignment = VerticalAlignment.Center,
                                                    Child = new MaterialIcon
                                                    {
                                                        [!MaterialIcon.KindProperty] = new TemplateBinding(Toast.IconKindProperty),
                                                        Height = 40,
                                                        Width = 40,
                                                        [!TemplatedControl.ForegroundProperty] = new DynamicResourceExtension("Text"),
                                                    }
                                                },
                                                new DockPanel
                                                {
                                                    LastChildFill = true,
                                                    Margin = new Thickness(10,10,10,10),
                                                    Children =
                                                    {
                                                        new ContentPresenter
                                                        {
                                                            // Child order matters in this DockPanel. The title
                                                            // takes the top, the buttons take the bottom, and
                                                            // the content presenter comes last, so LastChildFill
                                                            // gives it the middle. Moving the content earlier
                                                            // would stop it from filling. The title's data
                                                            // template binds its TextBlock to the data context
                                                            // with an empty Binding, and that context is the
                                                            // title value itself.
                                                            [DockPanel.DockProperty]=Dock.Top,
                                                            Margin = new Thickness(8,0,0,0),
                                                            [~ContentPresenter.ContentProperty]=new TemplateBinding(Toast.TitleProperty),
                                                            ContentTemplate=new FuncDataTemplate<object>((_, _) => new TextBlock()
                                                            {
                                                                Classes = { "h2" },
                                                                [!TextBlock.TextProperty] = new Binding()
                                                            })
                                                        },
                                                        new ItemsControl
                                                        {
                                                            [DockPanel.DockProperty] = Dock.Bottom,
                                                            [!ItemsControl.ItemsSourceProperty] = new TemplateBinding(Toast.ActionButtonsProperty),
                                                            HorizontalAlignment = HorizontalAlignment.Right,
                                                            ItemsPanel= new FuncTemplate<Panel>(() => new StackPanel()
                                                            {
                                                                Orientation = Orientation.Horizontal,
                                                            })
                                                        },
                                                        new ContentPresenter
                                                        {
                                                            [~ContentPresenter.ContentProperty]=new TemplateBinding(Toast.ContentProperty),
                                                            TextWrapping = TextWrapping.Wrap,
                                                            Margin=new Thickness(10,10,10,10),
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }.RegisterInNameScope(scope)
                    }
                }))
            }
        };
    }

    /// <summary>
    /// The host has Margin 5, and its items are laid out in a DockPanel with LastChildFill. Items
    /// that set no DockPanel.Dock are docked left, and the last item stretches over whatever space
    /// remains.
    /// </summary>
    private static ControlTheme BuildToastHostTheme(IServiceProvider? _)
    {
        // The template is a bare ItemsPresenter, so the host draws no chrome of its own. The items
        // panel set above is what the presenter creates to hold the items.
        return new ControlTheme(typeof(ToastHost))
        {
            Setters =
            {
                new Setter(Layoutable.MarginProperty, new Thickness(5)),
                new Setter(ItemsControl.ItemsPanelProperty, new FuncTemplate<Panel>(() => new DockPanel { LastChildFill = true })),
                new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<ToastHost>((_, _) => new ItemsPresenter()))
            }
        };
    }
    #endregion
}
