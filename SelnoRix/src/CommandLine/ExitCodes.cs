/*
 * Exit codes returned by the command-line runner; its usage text prints these numbers, so the two
 * must change together.
 */
namespace SelnoRix.CommandLine;

public static class ExitCodes
{
    public const int Success = 0;
    public const int PartialFailure = 1;
    public const int NoInput = 2;
    public const int ConverterRuntimeMissing = 3;
    public const int Cancelled = 4;
    public const int InvalidArguments = 5;
    public const int FatalError = 6;
}
