/*
 * Detects a locally registered Microsoft Publisher through COM and the Windows registry. Detect
 * checks for Windows, then for the ProgID registration, then reads the server executable path from
 * the class's LocalServer32 command line. The version comes from that file's version resource,
 * else from the ProgID's CurVer value, else the text "Detected". Each registry or file helper
 * swallows its own exceptions and returns null, so a partial lookup failure lowers detail without
 * failing detection.
 */
using Microsoft.Win32;
using System.Diagnostics;

namespace SelnoRix.PublisherEngine;

public static class MicrosoftPublisherRuntimeLocator
{
    public const string PublisherProgId = "Publisher.Application";

    public static bool IsAvailable()
    {
        // Called without throwOnError, so an unregistered ProgID yields null rather than an
        // exception.
        var type = Type.GetTypeFromProgID(PublisherProgId);
        return type is not null;
    }

    public static MicrosoftPublisherRuntimeInfo Detect()
    {
        if (!OperatingSystem.IsWindows())
        {
            return new MicrosoftPublisherRuntimeInfo(false, "Windows is required.", "Not available", string.Empty);
        }

        if (!IsAvailable())
        {
            return new MicrosoftPublisherRuntimeInfo(false, "Microsoft Publisher was not detected.", "Not detected", string.Empty);
        }

        var executablePath = TryGetPublisherExecutablePath();
        // Fallback order: file ProductVersion, then FileVersion, then the registry CurVer string,
        // then the fixed text "Detected".
        var version = TryGetPublisherVersion(executablePath) ?? TryGetPublisherCurVer() ?? "Detected";
        return new MicrosoftPublisherRuntimeInfo(true, "Microsoft Publisher detected.", version, executablePath ?? string.Empty);
    }

    private static string? TryGetPublisherCurVer()
    {
        try
        {
            // Reads the key's default value, hence the null value name.
            using var key = Registry.ClassesRoot.OpenSubKey("Publisher.Application\\CurVer");
            return key?.GetValue(null)?.ToString();
        }
        catch
        {
            return null;
        }
    }

    private static string? TryGetPublisherExecutablePath()
    {
        try
        {
            using var clsidKey = Registry.ClassesRoot.OpenSubKey("Publisher.Application\\CLSID");
            var clsid = clsidKey?.GetValue(null)?.ToString();
            if (string.IsNullOrWhiteSpace(clsid))
            {
                return null;
            }

            // The default value here is a full command line that may be quoted and may carry
            // arguments, so it is parsed rather than used directly.
            using var serverKey = Registry.ClassesRoot.OpenSubKey($"CLSID\\{clsid}\\LocalServer32");
            var commandLine = serverKey?.GetValue(null)?.ToString();
            return ExtractExecutablePath(commandLine);
        }
        catch
        {
            return null;
        }
    }

    private static string? TryGetPublisherVersion(string? executablePath)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(executablePath) || !File.Exists(executablePath))
            {
                return null;
            }

            var versionInfo = FileVersionInfo.GetVersionInfo(executablePath);
            return versionInfo.ProductVersion ?? versionInfo.FileVersion;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Reduces a server command line to the executable path. For example, "\"C:\Apps\MSPUB.EXE\"
    /// /Automation" yields C:\Apps\MSPUB.EXE, and unquoted "C:\Apps\MSPUB.EXE /Automation" is cut
    /// just after ".exe", matched case-insensitively.
    /// </summary>
    private static string? ExtractExecutablePath(string? commandLine)
    {
        if (string.IsNullOrWhiteSpace(commandLine))
        {
            return null;
        }

        var value = commandLine.Trim();
        if (value.StartsWith('"'))
        {
            var closingQuote = value.IndexOf('"', 1);
            // Requires at least one character between the quotes; an unterminated or empty quoted
            // value falls through to the ".exe" search with its leading quote still present.
            if (closingQuote > 1)
            {
                return value[1..closingQuote];
            }
        }

        var executableEnd = value.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
        // With no ".exe" found, the whole trimmed command line is returned as the path.
        return executableEnd > 0 ? value[..(executableEnd + 4)] : value;
    }
}
