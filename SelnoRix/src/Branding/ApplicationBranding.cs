/*
 * Holds the fixed text and web addresses the application shows for its identity, licence terms,
 * website and optional support link. Every member is a compile-time constant, so its value is
 * copied into any code that reads it when that code is built, and changing one means rebuilding
 * that code. The licence, support and tooltip texts all say that support is optional, unlocks
 * nothing and sends no document information.
 */
namespace SelnoRix.Branding;

/// <summary>
/// Provides the single source of truth for product identity and completely
/// optional support links shown throughout the application.
/// </summary>
public static class ApplicationBranding
{
    public const string AuthorName = "Alex Morgan";
    public const string Tagline = "Convert Publisher files to PDF with automatic best-available engine selection.";
    public const string FreeUseText = "Free to use. No account, activation or conversion limits.";
    public const string LicenseText =
        "SelnoRix is free to use under the MIT licence supplied with this application. " +
        "Donations are optional and never unlock features. Microsoft Publisher and the bundled LibreOffice components remain subject to their own licences.";
    public const string WebsiteDisplayText = "converter.example";
    public const string WebsiteUrl = "https://converter.example";
    public const string SupportButtonText = "Buy me a coffee";
    public const string SupportUrl = "https://ko-fi.com/your-account";
    public const string SupportDescription =
        "Helped rescue an old document? A coffee supports independent development and better document compatibility.";
    public const string SupportDisclaimer =
        "Completely optional. Every feature stays free.";
    public const string SupportToolTip =
        "Optional support on Ko-fi. Opens your browser; no document information is included.";
}
