/*
 * Creates the settings panel control and gives each instance its own new view model before loading
 * its markup.
 */
using Avalonia.Controls;
using GARTALIN.UI.ViewModels.Panels;

namespace GARTALIN.UI;

/// <summary>
/// 設定パネル用ユーザーコントロール
/// </summary>
public partial class SettingsPanel : UserControl
{
    public SettingsPanel()
    {
        // The view model is assigned before InitializeComponent runs.
        this.DataContext = new SettingsPanelViewModel();

        this.InitializeComponent();
    }
}
