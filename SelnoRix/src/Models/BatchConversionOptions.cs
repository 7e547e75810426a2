/*
 * Holds one batch's conversion settings, fixed when the object is created through init-only
 * properties; only PreserveFolderStructure starts at true rather than its type default.
 */
namespace SelnoRix.Models;

public sealed class BatchConversionOptions
{
    public OutputMode OutputMode { get; init; }
    public string CustomOutputFolder { get; init; }
    public bool IncludeSubfolders { get; init; }
    public bool PreserveFolderStructure { get; init; } = true;
    public ConflictBehavior ConflictBehavior { get; init; }
    public string? ExplicitOutputFile { get; init; }
    public bool Silent { get; init; }
    /// <summary>
    /// PublisherAutomationEngine reads this to choose an engine: MicrosoftPublisher and BuiltIn are
    /// honoured as given, and any other value falls through to automatic selection.
    /// </summary>
    public ConversionEnginePreference ConversionEnginePreference { get; init; }
    public bool SaveIntermediateDocuments { get; init; }
    public string DiagnosticsFolder { get; init; }
}
