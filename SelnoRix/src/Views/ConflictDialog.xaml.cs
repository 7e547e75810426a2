using System.Windows;
using SelnoRix.Models;

namespace SelnoRix.Views;

/// <summary>
/// Asks what to do with one existing output file. Replace, Rename and Skip close it with
/// DialogResult true and set Decision; Cancel (or closing it) stops the whole batch.
/// </summary>
public partial class ConflictDialog : Window
{
    public ConflictDialog(string outputPath)
    {
        InitializeComponent();
        OutputPathText.Text = outputPath;
    }

    public ConflictResolution Decision { get; private set; } = ConflictResolution.Cancel;

    private void OnReplaceClick(object sender, RoutedEventArgs e) => Decide(ConflictResolution.Replace);

    private void OnRenameClick(object sender, RoutedEventArgs e) => Decide(ConflictResolution.Rename);

    private void OnSkipClick(object sender, RoutedEventArgs e) => Decide(ConflictResolution.Skip);

    private void Decide(ConflictResolution decision)
    {
        Decision = decision;
        DialogResult = true;
    }
}
