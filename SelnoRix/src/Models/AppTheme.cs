/*
 * Theme choices passed to IThemeService.Apply.
 */
namespace SelnoRix.Models;

public enum AppTheme
{
    Auto,
    Light,
    Dark
}
