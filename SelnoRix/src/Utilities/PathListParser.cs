namespace SelnoRix.Utilities;

public static class PathListParser
{
    /// <summary>
    /// Reads pasted text as one path per line, as Explorer's "Copy as path" gives it: surrounding
    /// whitespace and quotes are removed and blank lines dropped.
    /// </summary>
    public static IReadOnlyList<string> Parse(string text)
    {
        return text
            .Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries)
            .Select(line => line.Trim().Trim('"').Trim())
            .Where(line => line.Length > 0)
            .ToArray();
    }
}
