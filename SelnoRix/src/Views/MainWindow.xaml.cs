using System.ComponentModel;
using System.Windows;
using SelnoRix.Models;
using SelnoRix.Utilities;
using SelnoRix.ViewModels;

namespace SelnoRix.Views;

/// <summary>
/// The main window; everything but the selection-based context menu, drag and drop, the links
/// and closing goes through bindings to MainViewModel.
/// </summary>
public partial class MainWindow : Window
{
    // A running export is given this long to stop before the window gives up closing.
    private static readonly TimeSpan ShutdownTimeout = TimeSpan.FromSeconds(30);

    private readonly MainViewModel _viewModel;
    private bool _closeConfirmed;
    private bool _waitingForShutdown;

    public MainWindow(MainViewModel viewModel)
    {
        _viewModel = viewModel;
        InitializeComponent();
        DataContext = viewModel;
        viewModel.RestoreWindowPlacement(this);
    }

    /// <summary>
    /// Copied into an array so that removing the rows does not alter the selection being read.
    /// </summary>
    private ConversionFileItem[] SelectedFiles => FilesGrid.SelectedItems.Cast<ConversionFileItem>().ToArray();

    protected override async void OnClosing(CancelEventArgs e)
    {
        if (_closeConfirmed || !_viewModel.IsConverting)
        {
            _viewModel.SaveWindowPlacement(this);
            base.OnClosing(e);
            return;
        }

        // The window stays open while the batch stops; it is closed again once it has.
        e.Cancel = true;
        // A second close request while waiting stays cancelled and starts no further wait.
        if (_waitingForShutdown)
        {
            return;
        }

        _waitingForShutdown = true;
        // e.Cancel is set before this await because WPF reads it as soon as the handler first
        // yields; the window is closed again afterwards.
        bool stopped = await _viewModel.PrepareForShutdownAsync(ShutdownTimeout);
        _waitingForShutdown = false;
        if (stopped)
        {
            // Lets the nested Close pass straight through the first branch.
            _closeConfirmed = true;
            Close();
            return;
        }

        _viewModel.ResetShutdownRequest();
        MessageBox.Show(this, "The conversion did not stop in time, so SelnoRix stays open. Try closing again when the current file has finished.", "SelnoRix", MessageBoxButton.OK, MessageBoxImage.Error);
    }

    private void OnWebsiteClick(object sender, RoutedEventArgs e) => ExternalLinkLauncher.OpenWebsite(this);

    private void OnSupportClick(object sender, RoutedEventArgs e) => ExternalLinkLauncher.OpenSupportPage(this);

    private void OnRemoveClick(object sender, RoutedEventArgs e) => _viewModel.RemoveItems(SelectedFiles);

    private void OnOpenSourceLocationClick(object sender, RoutedEventArgs e)
    {
        // With several rows selected, only the first one's location is opened.
        if (FilesGrid.SelectedItem is ConversionFileItem item)
        {
            _viewModel.OpenSourceLocation(item);
        }
    }

    private void OnOpenOutputLocationClick(object sender, RoutedEventArgs e)
    {
        if (FilesGrid.SelectedItem is ConversionFileItem item)
        {
            _viewModel.OpenOutputLocation(item);
        }
    }

    private void OnCopyPathsClick(object sender, RoutedEventArgs e) => _viewModel.CopySelectedPaths(SelectedFiles);

    private void OnCopyErrorsClick(object sender, RoutedEventArgs e) => _viewModel.CopySelectedErrors(SelectedFiles);

    private void OnDragOver(object sender, DragEventArgs e)
    {
        // Only file drops are taken, and none while a batch runs.
        bool accepted = !_viewModel.IsConverting && e.Data.GetDataPresent(DataFormats.FileDrop);
        e.Effects = accepted ? DragDropEffects.Copy : DragDropEffects.None;
        _viewModel.IsDragOverlayVisible = accepted;
        e.Handled = true;
    }

    private void OnDragLeave(object sender, DragEventArgs e)
    {
        _viewModel.IsDragOverlayVisible = false;
    }

    private async void OnDrop(object sender, DragEventArgs e)
    {
        _viewModel.IsDragOverlayVisible = false;
        e.Handled = true;
        // Checked again here because a batch may have started since the last DragOver.
        if (_viewModel.IsConverting || e.Data.GetData(DataFormats.FileDrop) is not string[] paths)
        {
            return;
        }

        await _viewModel.AddPathsAsync(paths);
    }
}
