/*
 * Static helpers for building output paths and shortening paths for display.
 */
namespace SelnoRix.Utilities;

public static class PathUtilities
{
    public static string EnsurePdfExtension(string path)
    {
        // Case-insensitive: "a.PDF" is kept, "a.docx" becomes "a.pdf" and "a" becomes "a.pdf".
        return string.Equals(Path.GetExtension(path), ".pdf", StringComparison.OrdinalIgnoreCase)
            ? path
            : Path.ChangeExtension(path, ".pdf");
    }

    public static bool ContainsWildcard(string path)
    {
        return path.Contains('*') || path.Contains('?');
    }

    public static string GetAutoRenamedFilePath(string originalPath, ISet<string>? reservedPaths = null)
    {
        string directory = Path.GetDirectoryName(originalPath) ?? string.Empty;
        string fileName = Path.GetFileNameWithoutExtension(originalPath);
        string extension = Path.GetExtension(originalPath);
        string candidate = originalPath;
        int counter = 1;

        // Tries the original first, then numbered names until one neither exists on disk nor
        // appears in reservedPaths; if "report.pdf" is taken this gives "report (1).pdf", then
        // "report (2).pdf".
        while (File.Exists(candidate) || (reservedPaths?.Contains(candidate) ?? false))
        {
            candidate = Path.Combine(directory, $"{fileName} ({counter}){extension}");
            counter++;
        }

        return candidate;
    }

    public static string? TryGetExistingDirectory(string path)
    {
        if (Directory.Exists(path))
        {
            return Path.GetFullPath(path);
        }

        // When path is not an existing directory, its parent portion is returned as an absolute
        // path, or null if it has none.
        string? maybeDirectory = Path.GetDirectoryName(path);
        return string.IsNullOrWhiteSpace(maybeDirectory) ? null : Path.GetFullPath(maybeDirectory);
    }

    public static string SanitizeForDisplay(string? value, int maxLength = 120)
    {
        if (string.IsNullOrEmpty(value) || value.Length <= maxLength)
        {
            return value ?? string.Empty;
        }

        // Keeps the first 32 and last 80 characters around an ellipsis, so a 200-character path
        // with the default limit becomes 115 characters.
        return value[..Math.Min(32, value.Length)] + "..." + value[^Math.Min(80, value.Length)..];
    }
}
