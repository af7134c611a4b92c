/*
 * Provides a Windows-only custom title bar that drags the window with the pointer and handles
 * minimize, maximize/restore and close. On other platforms it hides itself and attaches no pointer
 * handlers. A press records the pointer point relative to this control and sets a flag, each move
 * while flagged shifts the window, and a release clears the flag.
 */
using System.CodeDom.Compiler;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using Material.Icons;
using Material.Icons.Avalonia;
using GARTALIN.Helpers;

namespace GARTALIN.UI.Controls.TitleBars;

public partial class WindowsTitleBar : UserControl
{
    private bool _isPointerPressed = false;
    private PointerPoint _startPosition;

    public WindowsTitleBar()
    {
        InitializeComponent();

        if (!SystemInfo.IsWindows())
        {
            IsVisible = false;
            return;
        }

        PointerPressed += WindowsTitleBar_PointerPressed;
        PointerMoved += WindowsTitleBar_PointerMoved;
        PointerReleased += WindowsTitleBar_PointerReleased;
    }

    private void WindowsTitleBar_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        var window = VisualRoot as Window;
        if (window == null)
            return;

        // No drag starts while maximized or fullscreen, because the flag stays false.
        if (window.WindowState == WindowState.Maximized || window.WindowState == WindowState.FullScreen)
            return;

        // The start point is relative to the title bar, which moves with the window, so each
        // move's offset from it is how far the window lags the pointer: pressed at X=100, pointer
        // now at 130, window X shifts by 30 and the pointer is back at 100 relative to the bar.
        _startPosition = e.GetCurrentPoint(this);
        _isPointerPressed = true;
    }

    private void WindowsTitleBar_PointerReleased(object? sender, PointerReleasedEventArgs e)
    {
        _isPointerPressed = false;
    }

    private void WindowsTitleBar_PointerMoved(object? sender, PointerEventArgs e)
    {
        if (!_isPointerPressed)
            return;

        var mainWindowPosition = ((Window)VisualRoot!).Position;
        var currentPoint = e.GetCurrentPoint(this);

        // Calculate new position of a window based on a start position of a titlebar and current mouse position
        mainWindowPosition = new PixelPoint(mainWindowPosition.X + (int)(currentPoint.Position.X - _startPosition.Position.X),
                                            mainWindowPosition.Y + (int)(currentPoint.Position.Y - _startPosition.Position.Y));

        ((Window)VisualRoot!).Position = mainWindowPosition;
    }

    private void HandleMinimize(object? sender, RoutedEventArgs e)
    {
        var mainWindow = VisualRoot as Window;
        mainWindow!.WindowState = WindowState.Minimized;
    }

    private void HandleMaximize(object? sender, RoutedEventArgs e)
    {
        var mainWindow = VisualRoot as Window;
        if (mainWindow != null)
        {
            // If no icon with this name is found, the window state still toggles but the glyph is
            // left unchanged.
            var icon = this.GetVisualDescendants().OfType<MaterialIcon>().FirstOrDefault(x => (x.Name ?? "").Equals("MaximizeMaterialIcon"));

            // Any state other than Maximized, including Minimized or FullScreen, switches to
            // Maximized.
            if (mainWindow.WindowState != WindowState.Maximized)
            {
                mainWindow.WindowState = WindowState.Maximized;
                if(icon != null) icon.Kind = MaterialIconKind.WindowRestore;
            }
            else
            {
                mainWindow.WindowState = WindowState.Normal;
                if (icon != null) icon.Kind = MaterialIconKind.WindowMaximize;

            }
        }
    }

    private void HandleClose(object? sender, RoutedEventArgs e)
    {
        var mainWindow = VisualRoot as Window;
        // Does nothing when the control is not hosted in a Window.
        mainWindow?.Close();
    }
}
