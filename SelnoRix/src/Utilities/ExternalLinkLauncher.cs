/*
 * Opens the product website or support page in the default browser through the Windows shell, and
 * shows an information box instead when the address is rejected or the launch fails.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using SelnoRix.Branding;

namespace SelnoRix.Utilities;

internal static class ExternalLinkLauncher
{
    public static void OpenWebsite(Window owner)
    {
        Open(owner, ApplicationBranding.WebsiteUrl);
    }

    public static void OpenSupportPage(Window owner)
    {
        Open(owner, ApplicationBranding.SupportUrl);
    }

    private static void Open(Window owner, string url)
    {
        // Proceeds only for an absolute https URI that is exactly one of the two branding
        // constants; any other string gets the "not valid" message.
        if (!Uri.TryCreate(url, UriKind.Absolute, out Uri? destination) ||
            destination.Scheme != Uri.UriSchemeHttps ||
            url is not (ApplicationBranding.WebsiteUrl or ApplicationBranding.SupportUrl))
        {
            MessageBox.Show(
                owner,
                "The website address is not valid.",
                "SelnoRix",
                MessageBoxButton.OK,
                MessageBoxImage.Information);
            return;
        }

        try
        {
            ProcessStartInfo startInfo = new()
            {
                FileName = destination.AbsoluteUri,
                UseShellExecute = true
            };

            // Shell execution hands the URL to the registered browser; the returned Process, when
            // there is one, is disposed at once because nothing waits on it.
            Process.Start(startInfo)?.Dispose();
        }
        catch (Exception ex) when (ex is Win32Exception or InvalidOperationException or ArgumentException or NotSupportedException or System.Security.SecurityException)
        {
            MessageBox.Show(
                owner,
                "Windows could not open your browser. You can open this address manually:\n\n" + url + "\n\nYou can continue using every SelnoRix feature without visiting this page.",
                "SelnoRix",
                MessageBoxButton.OK,
                MessageBoxImage.Information);
        }
    }
}
