/*
 * Mutable per-file conversion state with a fresh Guid identity, every setter going through
 * SetProperty; ToDescriptor copies the identity and absolute paths into an immutable descriptor.
 */
using SelnoRix.Utilities;

namespace SelnoRix.Models;

public sealed class ConversionFileItem : ObservableObject
{
    private ConversionStatus _status;
    private int _progress;
    private string _outputPath = string.Empty;
    private string _errorMessage = string.Empty;

    public ConversionFileItem(string fullPath, string sourceRoot)
    {
        Id = Guid.NewGuid();
        // Both paths are resolved against the current directory here, so relative inputs become
        // absolute once, at construction.
        FullPath = Path.GetFullPath(fullPath);
        SourceRoot = Path.GetFullPath(sourceRoot);
        FileName = Path.GetFileName(fullPath);
        Status = ConversionStatus.Pending;
    }

    public Guid Id { get; }
    public string FileName { get; }
    public string FullPath { get; }
    public string SourceRoot { get; }

    public ConversionStatus Status
    {
        get => _status;
        set => SetProperty(ref _status, value);
    }

    public string OutputPath
    {
        get => _outputPath;
        set => SetProperty(ref _outputPath, value);
    }

    public int Progress
    {
        get => _progress;
        // Out-of-range values are clamped before storing, so 150 becomes 100 and -5 becomes 0.
        set => SetProperty(ref _progress, Math.Clamp(value, 0, 100));
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value);
    }

    public ConversionFileDescriptor ToDescriptor() => new(Id, FullPath, SourceRoot);
}
