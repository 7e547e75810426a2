/*
 * Reports engine availability; the runner ends with code 3 when IsInstalled is false.
 */
using SelnoRix.Models;

namespace SelnoRix.Services;

public interface IPublisherDetectionService
{
    PublisherDetectionInfo Detect();
}
