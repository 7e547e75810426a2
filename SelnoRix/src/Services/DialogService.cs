/*
 * Shows file, folder and save dialogs, message boxes and the output-conflict prompt, each owned by
 * the app's active window when one is found. It also answers conflict questions: in silent mode,
 * or when no WPF application is running, it returns Rename without prompting. Otherwise it shows
 * the prompt on the UI dispatcher, so callers on background threads can await the answer.
 */
using Microsoft.Win32;
using System.IO;
using System.Windows;
using SelnoRix.Models;
using SelnoRix.Views;

namespace SelnoRix.Services;

public sealed class DialogService : IDialogService, IConflictResolutionService
{
    public IReadOnlyList<string> PickPublisherFiles(string? initialDirectory)
    {
        var dialog = new OpenFileDialog
        {
            Title = "Add Publisher files",
            Filter = "Microsoft Publisher (*.pub)|*.pub",
            Multiselect = true,
            CheckFileExists = true
        };

        // The initial folder is applied only if it exists; otherwise the dialog keeps its own
        // default.
        if (!string.IsNullOrWhiteSpace(initialDirectory) && Directory.Exists(initialDirectory))
        {
            dialog.InitialDirectory = initialDirectory;
        }

        var owner = GetActiveWindow();
        bool? result = dialog.ShowDialog(owner);
        // A cancelled dialog yields an empty array, not null.
        return result == true ? dialog.FileNames : Array.Empty<string>();
    }

    public string? PickFolder(string? initialDirectory, string description)
    {
        // Windows Forms picker, shown without an owner window, unlike the other dialogs; the using
        // statement disposes it.
        using var dialog = new System.Windows.Forms.FolderBrowserDialog
        {
            Description = description,
            UseDescriptionForTitle = true,
            ShowNewFolderButton = true
        };

        if (!string.IsNullOrWhiteSpace(initialDirectory) && Directory.Exists(initialDirectory))
        {
            dialog.SelectedPath = initialDirectory;
        }

        System.Windows.Forms.DialogResult result = dialog.ShowDialog();
        return result == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : null;
    }

    public string? PickSaveFile(string title, string filter, string defaultFileName)
    {
        var dialog = new SaveFileDialog
        {
            Title = title,
            Filter = filter,
            FileName = defaultFileName,
            OverwritePrompt = true
        };

        var owner = GetActiveWindow();
        bool? result = dialog.ShowDialog(owner);
        return result == true ? dialog.FileName : null;
    }

    public Task<ConflictResolution> ResolveConflictAsync(string outputPath, bool silent, CancellationToken cancellationToken)
    {
        if (silent)
        {
            return Task.FromResult(ConflictResolution.Rename);
        }

        Application? application = Application.Current;
        if (application is null)
        {
            return Task.FromResult(ConflictResolution.Rename);
        }

        // InvokeAsync marshals the call to the UI thread; the returned task completes when the
        // dialog closes.
        return application.Dispatcher.InvokeAsync(() =>
        {
            // The token is checked once before the prompt opens; cancelling while the prompt is
            // open does not close it.
            cancellationToken.ThrowIfCancellationRequested();

            var dialog = new ConflictDialog(outputPath)
            {
                Owner = GetActiveWindow()
            };

            bool? accepted = dialog.ShowDialog();
            // Closing the prompt without accepting yields Cancel, which the path resolver turns
            // into an OperationCanceledException.
            return accepted == true ? dialog.Decision : ConflictResolution.Cancel;
        }).Task;
    }

    public void ShowInfo(string title, string message)
    {
        MessageBox.Show(GetActiveWindow(), message, title, MessageBoxButton.OK, MessageBoxImage.Information);
    }

    public void ShowError(string title, string message)
    {
        MessageBox.Show(GetActiveWindow(), message, title, MessageBoxButton.OK, MessageBoxImage.Error);
    }

    /// <summary>
    /// Prefers the window that currently has focus, then the main window, and returns null when
    /// there is no application.
    /// </summary>
    private static Window? GetActiveWindow()
    {
        return Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive)
            ?? Application.Current?.MainWindow;
    }
}
