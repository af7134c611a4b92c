/*
 * Sets up the main window: on Windows it extends content into a 30-pixel title bar area, then
 * loads configuration, subscribes to error notifications and hands itself to WindowManager once
 * loaded. Error notifications become a toast for non-fatal severities and an error message for
 * fatal ones. A blur overlay can be toggled over the main view.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using GARTALIN.Core.Services;
using GARTALIN.Helpers;
using GARTALIN.Localisation;
using GARTALIN.UI.Helpers;
using GARTALIN.UI.ViewModels;
using GARTALIN.Updater;
using Serilog;

namespace GARTALIN.UI.Views;

public partial class MainWindow : Window
{
  #region Component Definitions

#pragma warning disable CS0169
  private UserControl? _mainView = default!;
  private Panel? _blurPanel = default!;
#pragma warning restore CS0169

  #endregion
  public MainWindow()
  {
    InitializeComponent(true);
    if (SystemInfo.IsWindows())
    {
      ExtendClientAreaToDecorationsHint = true;
      ExtendClientAreaTitleBarHeightHint = 30;
      ExtendClientAreaChromeHints = Avalonia.Platform.ExtendClientAreaChromeHints.PreferSystemChrome;
    }
    
    ConfigManager.Load();
    
    // Setup Error Handling
    ErrorManager.OnErrorOccurred += HandleError;
    
    // Attach event handlers
    Loaded += OnWindowLoaded;
    
    // These lookups must come before the ToggleBlurBackground call below, which dereferences both
    // fields.
    _mainView = this.FindControl<UserControl>("mainView");
    _blurPanel = this.FindControl<Panel>("blurPanel");
    
    ToggleBlurBackground(false);
  }
  
  private void OnWindowLoaded(object? sender, RoutedEventArgs e)
  {
    // Initialize WindowManger
    WindowManager.InitialiseWindowManager(this);
  }

  public void ToggleBlurBackground(bool toggle)
  {
    _blurPanel!.IsVisible = toggle;
    
    // Showing the overlay also blurs the main view with radius 10, and hiding it removes the
    // effect.
    if (toggle)
    {
      var blurEffect = new BlurEffect();
      blurEffect.Radius = 10;
      _mainView!.Effect = blurEffect;
    }
    else
    {
      _mainView!.Effect = null;
    }
  }

  public void HandleMinorError(Exception ex)
  {
    Log.Information("boop!");
  }

  public void HandleError(Exception ex, ErrorSeverity errorSeverity)
  {
    // Every severity except Fatal is shown as a toast and returns early.
    if (errorSeverity != ErrorSeverity.Fatal)
    {
      WindowManager.ShowErrorToast(Localiser.Instance["GENERAL_Error"], ex.Message);
      return;
    }
    
    WindowManager.ShowErrorMessage(ex.Message, Localiser.Instance["GENERAL_Error"]);
  }
}
