/*
 * Carries a Publisher detection result: whether it is usable, a status message, version text and
 * an executable path that is empty when not found.
 */
namespace SelnoRix.PublisherEngine;

public sealed record MicrosoftPublisherRuntimeInfo(
    bool IsAvailable,
    string Status,
    string Version,
    string ExecutablePath);
