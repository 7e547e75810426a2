/*
 * Finds the soffice executable used for document conversion. TryResolveSofficePath first checks
 * two environment variables, each of which may hold a file path or a directory to probe. It then
 * walks a lazily built sequence of candidate paths and returns the first file that exists. Those
 * candidates come from the app base, working, process and MSIX package directories, plus each
 * one's parent. ResolveSofficePath wraps this and, on failure, throws FileNotFoundException with a
 * diagnostics dump of the directories and up to 40 distinct candidates checked. Package detection
 * uses the Win32 GetCurrentPackagePath call and yields null outside a packaged process.
 */
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SelnoRix.PublisherEngine;

public static class LibreOfficeRuntimeLocator
{
    private const string EnvironmentVariable = "SELNORIX_DOCUMENT_ENGINE_PATH";
    private const string LegacyEnvironmentVariable = "SELNORIX_LIBREOFFICE_PATH";
    /// <summary>
    /// These match the Win32 codes: 15700 means the process has no package identity, and 122 means
    /// the buffer was too small and the required length was written back.
    /// </summary>
    private const int AppModelErrorNoPackage = 15700;
    private const int ErrorInsufficientBuffer = 122;

    /// <summary>
    /// Unicode marshalling is used, and passing a null builder asks only for the required length.
    /// </summary>
    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetCurrentPackagePath(ref int pathLength, StringBuilder? path);

    /// <summary>
    /// Returns the bundled document conversion engine executable path.
    /// </summary>
    public static string ResolveSofficePath()
    {
        string? resolved = TryResolveSofficePath();
        if (resolved is not null)
        {
            return resolved;
        }

        string diagnostics = BuildDiagnosticsMessage();
        throw new FileNotFoundException(
            "The bundled document conversion runtime was not found. Expected " +
            "_runtime\\DocumentEngine\\program\\soffice.exe or soffice.com beside " +
            "SelnoRix.exe, inside the MSIX package root, or set " +
            $"{EnvironmentVariable}." + Environment.NewLine + diagnostics);
    }

    public static string? TryResolveSofficePath()
    {
        // The primary variable wins over the legacy one. An unset, blank or non-matching value
        // falls through to the next source, so a bad override is silently skipped rather than
        // reported.
        foreach (string variableName in new[] { EnvironmentVariable, LegacyEnvironmentVariable })
        {
            string? fromEnvironment = ResolveFromInput(Environment.GetEnvironmentVariable(variableName));
            if (fromEnvironment is not null)
            {
                return fromEnvironment;
            }
        }

        // Candidates are produced lazily, so probing stops at the first existing file; the order
        // of roots, then folder layouts, decides precedence.
        return GetSofficeCandidates().FirstOrDefault(File.Exists);
    }

    private static IEnumerable<string> GetSofficeCandidates()
    {
        foreach (string root in GetCandidateRoots())
        {
            // Prefer the console wrapper over the window EXE.
            yield return Path.Combine(root, "_runtime", "DocumentEngine", "program", "soffice.com");
            yield return Path.Combine(root, "_runtime", "DocumentEngine", "program", "soffice.exe");

            // Accept the older Runtime layout too.
            yield return Path.Combine(root, "Runtime", "DocumentEngine", "program", "soffice.com");
            yield return Path.Combine(root, "Runtime", "DocumentEngine", "program", "soffice.exe");

            // Legacy fallback paths.
            yield return Path.Combine(root, "LibreOffice", "program", "soffice.com");
            yield return Path.Combine(root, "LibreOffice", "program", "soffice.exe");
            yield return Path.Combine(root, "libreoffice", "program", "soffice.com");
            yield return Path.Combine(root, "libreoffice", "program", "soffice.exe");
        }
    }

    private static IEnumerable<string> GetCandidateRoots()
    {
        // Any entry may be null, for example with no main module or when not packaged; these are
        // filtered out below.
        List<string?> roots =
        [
            AppContext.BaseDirectory,
            AppDomain.CurrentDomain.BaseDirectory,
            Environment.CurrentDirectory,
            GetDirectoryNameSafe(Environment.ProcessPath),
            GetDirectoryNameSafe(Process.GetCurrentProcess().MainModule?.FileName),
            TryGetCurrentPackagePath()
        ];

        string? packagePath = TryGetCurrentPackagePath();
        if (!string.IsNullOrWhiteSpace(packagePath))
        {
            roots.Add(packagePath);
            roots.Add(Path.Combine(packagePath, "VFS", "ProgramFilesX64", "SelnoRix"));
            roots.Add(Path.Combine(packagePath, "VFS", "ProgramFilesX86", "SelnoRix"));
            roots.Add(Path.Combine(packagePath, "VFS", "ProgramFilesCommonX64", "SelnoRix"));
        }

        // Each root is followed by its parent, so C:\App\bin yields C:\App\bin then C:\App. A
        // drive root such as C:\ has no parent and yields only itself. Duplicates are not removed
        // here.
        foreach (string root in roots.Where(r => !string.IsNullOrWhiteSpace(r)).Cast<string>())
        {
            yield return root;

            string? parent = GetDirectoryNameSafe(root);
            if (!string.IsNullOrWhiteSpace(parent))
            {
                yield return parent;
            }
        }
    }

    private static string? ResolveFromInput(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }

        // Only surrounding double quotes are stripped, so a quoted "C:\LO" becomes C:\LO;
        // whitespace is left as is.
        string trimmed = value.Trim('"');

        if (File.Exists(trimmed))
        {
            return trimmed;
        }

        // A directory value is probed as an install root, an app root, or a root containing
        // App\libreoffice, trying .com before .exe each time.
        string[] candidates =
        [
            Path.Combine(trimmed, "program", "soffice.com"),
            Path.Combine(trimmed, "program", "soffice.exe"),
            Path.Combine(trimmed, "_runtime", "DocumentEngine", "program", "soffice.com"),
            Path.Combine(trimmed, "_runtime", "DocumentEngine", "program", "soffice.exe"),
            Path.Combine(trimmed, "App", "libreoffice", "program", "soffice.com"),
            Path.Combine(trimmed, "App", "libreoffice", "program", "soffice.exe")
        ];

        return candidates.FirstOrDefault(File.Exists);
    }

    private static string BuildDiagnosticsMessage()
    {
        string packagePath = TryGetCurrentPackagePath() ?? "not packaged / not available";
        // Duplicates are removed case-insensitively because several base directories often point
        // to the same folder, and the cap of 40 keeps the exception message bounded.
        string attempted = string.Join(Environment.NewLine, GetSofficeCandidates()
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .Take(40)
            .Select(c => "  - " + c));

        return string.Join(Environment.NewLine,
            "Runtime locator diagnostics:",
            "  AppContext.BaseDirectory: " + AppContext.BaseDirectory,
            "  AppDomain.CurrentDomain.BaseDirectory: " + AppDomain.CurrentDomain.BaseDirectory,
            "  Environment.CurrentDirectory: " + Environment.CurrentDirectory,
            "  Environment.ProcessPath: " + (Environment.ProcessPath ?? "not available"),
            "  MSIX package root: " + packagePath,
            "  Checked candidates:",
            attempted);
    }

    private static string? GetDirectoryNameSafe(string? path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            return null;
        }

        // Any exception from Path.GetDirectoryName becomes null, so root enumeration carries on.
        try
        {
            return Path.GetDirectoryName(path);
        }
        catch
        {
            return null;
        }
    }

    private static string? TryGetCurrentPackagePath()
    {
        // This is a two-call pattern: the first call, with zero length and a null buffer, only
        // learns the needed size.
        int length = 0;
        int result = GetCurrentPackagePath(ref length, null);

        if (result == AppModelErrorNoPackage)
        {
            return null;
        }

        // Any other code or a non-positive length is treated as unavailable instead of throwing.
        if (result != ErrorInsufficientBuffer || length <= 0)
        {
            return null;
        }

        // The length returned by the first call sizes the buffer, so the second call is expected
        // to return 0 for success.
        StringBuilder builder = new StringBuilder(length);
        result = GetCurrentPackagePath(ref length, builder);

        if (result != 0)
        {
            return null;
        }

        return builder.ToString();
    }
}
