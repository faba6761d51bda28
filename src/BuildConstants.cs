/*
 * Holds this build's identity as compile-time constants: version string, release type, target
 * platform and architecture, distribution, and a build timestamp.
 */
using System;

public static class BuildConstants
{
    public enum Distribution
    {
        None
    }

    public enum ReleaseType
    {
        None,
        Release
    }

    public enum Platform
    {
        None,
        PC,
        macOS,
        Linux
    }

    public enum Architecture
    {
        None,
        Windows_x86,
        Windows_x64,
        macOS,
        Linux_x64
    }

    public const string version = "0.7.18";
    public const ReleaseType releaseType = ReleaseType.Release;
    public const Platform platform = Platform.Linux;
    public const Architecture architecture = Architecture.Linux_x64;
    public const Distribution distribution = Distribution.None;
    /// <summary>
    /// Declared static readonly rather than const because a DateTime cannot be a constant, and it
    /// is built from a raw tick count.
    /// </summary>
    public static readonly DateTime buildDate = new DateTime(637664539223713994);
}
