/*
 * Holds a snapshot of one file's conversion status and integer progress, with optional message and
 * error text.
 */
using SelnoRix.Models;

namespace SelnoRix.PublisherEngine;

public sealed record PublisherFileProgress(
    Guid FileId,
    string SourcePath,
    string OutputPath,
    ConversionStatus Status,
    int Progress,
    string? Message = null,
    string? ErrorMessage = null);
