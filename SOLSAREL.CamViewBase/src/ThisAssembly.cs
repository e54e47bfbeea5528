/*
 * Build metadata for this assembly: its name, version strings, configuration and source commit,
 * held as internal constants.
 */
using System;
using System.Reflection;

internal static class ThisAssembly
{
    const string fallbackVer="1.0.250";

    const string infoVer="1.0.250+3bcd0f6dbe";

    internal const string AssemblyVersion = "1.0.0.0";
    /// <summary>
    /// The file version adds a build number to the fallback version.
    /// </summary>
    internal const string AssemblyFileVersion = fallbackVer + ".52539";
    internal const string AssemblyInformationalVersion = infoVer;
    internal const string AssemblyName = "SOLSAREL.CamViewBase";
    internal const string AssemblyConfiguration = "Release";
    internal const string GitCommitId = "3bcd0f6dbe84bdc094ecc9799ca95fd52ea4970e";
    /// <summary>
    /// The commit date is built from a tick count and marked as UTC.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638797009950000000, DateTimeKind.Utc);
    internal const string RootNamespace = "SOLSAREL.CamViewBase";
}
