/*
 * Returns the argument unchanged so it can be used inline, and throws ArgumentException naming the
 * parameter for null, empty or whitespace-only strings.
 */
namespace SelnoRix.Utilities;

public static class Guard
{
    public static string NotNullOrWhiteSpace(string? value, string parameterName)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            throw new ArgumentException("Value cannot be null or whitespace.", parameterName);
        }

        return value;
    }
}
