/*
 * Applies an AppTheme; the WPF window argument is optional and defaults to null.
 */
using SelnoRix.Models;
using System.Windows;

namespace SelnoRix.Services;

public interface IThemeService
{
    void Apply(AppTheme theme, Window? window = null);
}
