/*
 * Returns the output path to display for one file under the given options.
 */
using SelnoRix.Models;

namespace SelnoRix.Services;

public interface IOutputPathPreviewService
{
    string GetPreviewPath(ConversionFileDescriptor file, BatchConversionOptions options);
}
