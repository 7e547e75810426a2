/*
 * Screens candidate source files before conversion: it returns false with a readable reason for
 * the first rule that fails, and true with an empty reason otherwise.
 */
namespace SelnoRix.Utilities;

public static class PublisherInputFilePolicy
{
    public static bool TryValidate(string? path, out string rejectionReason)
    {
        rejectionReason = string.Empty;

        if (string.IsNullOrWhiteSpace(path))
        {
            rejectionReason = "Source path is empty.";
            return false;
        }

        if (!string.Equals(Path.GetExtension(path), ".pub", StringComparison.OrdinalIgnoreCase))
        {
            rejectionReason = "Only .pub files are supported.";
            return false;
        }

        // Names beginning with "~$" are rejected even though they pass the extension test.
        if (Path.GetFileName(path).StartsWith("~$", StringComparison.OrdinalIgnoreCase))
        {
            rejectionReason = "Publisher/Office temporary lock file ignored.";
            return false;
        }

        try
        {
            FileInfo info = new(path);
            // A file that does not exist passes this check; only an existing zero-byte file is
            // rejected.
            if (info.Exists && info.Length == 0)
            {
                rejectionReason = "Empty Publisher file ignored.";
                return false;
            }
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or System.Security.SecurityException)
        {
            rejectionReason = "Publisher file could not be inspected: " + ex.Message;
            return false;
        }

        return true;
    }
}
