namespace SelnoRix.Models;

/// <summary>
/// Controls which conversion implementation is used for Publisher files.
/// </summary>
public enum ConversionEnginePreference
{
    /// <summary>
    /// Auto picks the best installed engine; the others force one engine.
    /// </summary>
    Auto,
    MicrosoftPublisher,
    BuiltIn
}
