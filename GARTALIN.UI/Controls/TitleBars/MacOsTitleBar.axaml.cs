/*
 * A title bar for macOS that lets the user drag the window by its surface and minimize, maximize
 * or restore, and close it. On other systems it hides itself. Pressing the pointer records a grab
 * point and starts a drag, moving shifts the window by the pointer's offset from that point, and
 * releasing ends the drag. The maximize handler also swaps a named icon between maximize and
 * restore glyphs.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using Material.Icons.Avalonia;
using GARTALIN.Helpers;
using System.Linq;

namespace GARTALIN.UI.Controls.TitleBars
{
    public partial class MacOsTitleBar : UserControl
    {
        public MacOsTitleBar()
        {
            InitializeComponent();

            // On other systems the pointer handlers are never attached, so no drag can happen.
            if (!SystemInfo.IsMac())
            {
                IsVisible = false;
                return;
            }

            PointerPressed += MacOsTitleBar_PointerPressed;
            PointerMoved += MacOsTitleBar_PointerMoved;
            PointerReleased += MacOsTitleBar_PointerReleased;
        }

        private bool _isPointerPressed;
        private PointerPoint _startPosition;

        private void MacOsTitleBar_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (VisualRoot is not Window window)
                return;

            // A maximized or full-screen window starts no drag and keeps its position.
            if (window.WindowState == WindowState.Maximized ||
                window.WindowState == WindowState.FullScreen)
                return;

            // The point is relative to this control, which moves along with the window, so each
            // move measures the pointer's offset from where it was grabbed.
            _startPosition = e.GetCurrentPoint(this);
            _isPointerPressed = true;
        }

        private void MacOsTitleBar_PointerReleased(object? sender, PointerReleasedEventArgs e)
        {
            _isPointerPressed = false;
        }

        private void MacOsTitleBar_PointerMoved(object? sender, PointerEventArgs e)
        {
            if (!_isPointerPressed)
                return;

            var window = (VisualRoot as Window)!;

            var pos = window.Position;
            var current = e.GetCurrentPoint(this);

            // For example, grabbed at (10,5) and moved to (14.7,3): the window shifts by (4,-2),
            // because the cast truncates fractions toward zero.
            pos = new Avalonia.PixelPoint(
                pos.X + (int)(current.Position.X - _startPosition.Position.X),
                pos.Y + (int)(current.Position.Y - _startPosition.Position.Y)
            );

            window.Position = pos;
        }

        private void HandleMinimize(object? sender, RoutedEventArgs e)
        {
            (VisualRoot as Window)!.WindowState = WindowState.Minimized;
        }
        private void HandleMaximize(object? sender, RoutedEventArgs e)
        {
            if (VisualRoot is not Window window) return;

            // If no icon with this name is found, the window state still toggles and no icon
            // changes.
            var icon = this.GetVisualDescendants()
                        .OfType<MaterialIcon>()
                        .FirstOrDefault(x => (x.Name ?? "").Equals("MaximizeMaterialIcon"));


            // Any state other than maximized, such as normal or minimized, goes to maximized.
            if (window.WindowState != WindowState.Maximized)
            {
                window.WindowState = WindowState.Maximized;
                if (icon != null)
                {
                    icon.Kind = Material.Icons.MaterialIconKind.WindowRestore;
                }
            }

            else
            {
                window.WindowState = WindowState.Normal;
                if (icon != null)
                {
                    icon.Kind = Material.Icons.MaterialIconKind.WindowMaximize;
                }
            }
        }
        private void HandleClose(object? sender, RoutedEventArgs e)
        {
            // If the visual root is not a window, nothing is closed.
            if (VisualRoot is not Window window) return;

            window.Close();
        }
    }
}
