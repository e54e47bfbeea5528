using System;

namespace UpdateLib
{
    /// <summary>
    /// A version of the program and what it brings.
    /// </summary>
    public class VersionInfo
    {
        public Version Version { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// The installed version beside the one the update server offers.
    /// </summary>
    public class UpdateSummery
    {
        public VersionInfo LocalVersion { get; set; }
        public VersionInfo RemoteVersion { get; set; }
    }
}
