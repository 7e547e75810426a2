/*
 * On Windows, gives the process a console for command-line output: it first attaches to the parent
 * process's console and opens a new console only if attaching fails.
 */
using System.Runtime.InteropServices;

namespace SelnoRix.CommandLine;

public static class ConsoleBridge
{
    private const int AttachParentProcess = -1;

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool AttachConsole(int dwProcessId);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool AllocConsole();

    public static void EnsureConsole()
    {
        if (!OperatingSystem.IsWindows())
        {
            return;
        }

        if (!AttachConsole(AttachParentProcess))
        {
            AllocConsole();
        }
    }
}
