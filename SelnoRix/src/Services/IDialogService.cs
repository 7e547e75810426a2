/*
 * User-interface dialogs for picking Publisher files, a folder or a save location and for showing
 * messages. Its conflict method has the same signature as IConflictResolutionService.
 */
using SelnoRix.Models;

namespace SelnoRix.Services;

public interface IDialogService
{
    IReadOnlyList<string> PickPublisherFiles(string? initialDirectory);

    string? PickFolder(string? initialDirectory, string description);

    string? PickSaveFile(string title, string filter, string defaultFileName);

    Task<ConflictResolution> ResolveConflictAsync(string outputPath, bool silent, CancellationToken cancellationToken);

    void ShowInfo(string title, string message);

    void ShowError(string title, string message);
}
