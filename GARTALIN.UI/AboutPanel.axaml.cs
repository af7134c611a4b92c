/*
 * Code-behind for a panel whose four click handlers each open the browser at one fixed address
 * from Constants; the handlers share no state, and the panel's markup wires them to its controls.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using GARTALIN.Helpers;

namespace GARTALIN.UI;

public partial class AboutPanel : UserControl
{
    public AboutPanel()
    {
        // Builds the panel's controls from its XAML and must run before any of them are used.
        InitializeComponent();
    }

    private void OnReportAnIssue(object sender, RoutedEventArgs e)
    {
        PathHelper.OpenBrowser(Constants.CONTACT_URL);
    }

    private void OnPrivacyPolicy(object sender, RoutedEventArgs e)
    {
        PathHelper.OpenBrowser(Constants.PRIVACY_URL);
    }

    private void OnTermsOfUse(object sender, RoutedEventArgs e)
    {
        PathHelper.OpenBrowser(Constants.TERMS_URL);
    }

    private void OnEndUser(object sender, RoutedEventArgs e)
    {
        PathHelper.OpenBrowser(Constants.EULA_URL);
    }
}
