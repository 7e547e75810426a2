namespace SelnoRix.Models;

/// <summary>
/// What engine detection found. The statuses are whole sentences, because the window shows them
/// one after another.
/// </summary>
public sealed record PublisherDetectionInfo(
    bool MicrosoftPublisherAvailable,
    string MicrosoftPublisherStatus,
    string MicrosoftPublisherVersion,
    bool BuiltInEngineAvailable,
    string BuiltInEngineStatus,
    string BuiltInEngineVersion)
{
    /// <summary>
    /// Either engine is enough to convert; false makes command-line runs exit with code 3.
    /// </summary>
    public bool IsInstalled => MicrosoftPublisherAvailable || BuiltInEngineAvailable;

    public string Status => IsInstalled
        ? $"Conversion engines found: Microsoft Publisher {(MicrosoftPublisherAvailable ? MicrosoftPublisherVersion : "not available")}, built-in document engine {(BuiltInEngineAvailable ? BuiltInEngineVersion : "not available")}."
        : "No conversion engine was detected: install Microsoft Publisher, or place the bundled document engine in _runtime\\DocumentEngine beside SelnoRix.exe or name it in SELNORIX_DOCUMENT_ENGINE_PATH.";
}
