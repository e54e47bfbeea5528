using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using SOLSAREL.Config;

namespace SOLSAREL.PlasmaTech
{
    /// <summary>
    /// The machine settings of this user: which machine file (*.jdptr) in which folder, and the
    /// cutting defaults. Loaded from the ResourceManager on first use, stored by ChangeAndStore.
    /// Lengths are in millimetres.
    /// </summary>
    public class MachineDefaultParams
    {
        private const string ID = "MachineDefaultParams";
        private const string MACHINE_FILE_EXTENSION = "*.jdptr";

        /// <summary>
        /// The machine files shipped with the program.
        /// </summary>
        private static readonly string ShippedFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Machines");

        public static MachineDefaultParams Instance { get; } = Load();

        /// <summary>
        /// Raised after ChangeAndStore.
        /// </summary>
        public event Action Changed;

        [JsonProperty] public string DefaultMachineFileName { get; private set; } = Path.Combine(ShippedFolder, "Default.jdptr");
        [JsonProperty] public string MachineFolder { get; private set; } = ShippedFolder;
        [JsonProperty] public double MaxTubeLength { get; private set; } = 6096;
        [JsonProperty] public bool ReverseContours { get; private set; }
        [JsonProperty] public bool RotateOpposite { get; private set; }
        [JsonProperty] public double DefaultCoolantDwellSeconds { get; private set; }
        [JsonProperty] public bool EnableBrake { get; private set; }
        [JsonProperty] public bool EnableWAxis { get; private set; }
        [JsonProperty] public bool EnableDrillSafetyCovers { get; private set; }

        /// <summary>
        /// A stored folder that is gone falls back to the shipped machine files.
        /// </summary>
        private static MachineDefaultParams Load()
        {
            var p = ResourceManager.GetTypedObject<MachineDefaultParams>(ID) ?? new MachineDefaultParams();
            if (!Directory.Exists(p.MachineFolder))
                p.MachineFolder = ShippedFolder;
            return p;
        }

        /// <summary>
        /// The default machine file when it exists, else the first machine file in the machine
        /// folder, else null.
        /// </summary>
        public string ResolveMachineFile()
        {
            if (File.Exists(DefaultMachineFileName))
                return DefaultMachineFileName;
            return Directory.Exists(MachineFolder)
                ? Directory.GetFiles(MachineFolder, MACHINE_FILE_EXTENSION, SearchOption.TopDirectoryOnly).OrderBy(f => f).FirstOrDefault()
                : null;
        }

        public void ChangeAndStore(string machineFileName, string machineFolder, double maxTubeLength,
            bool reverseContours, bool rotateOpposite, double defaultCoolantDwellSeconds,
            bool enableBrake, bool enableWAxis, bool enableDrillSafetyCovers)
        {
            DefaultMachineFileName = machineFileName;
            MachineFolder = machineFolder;
            MaxTubeLength = maxTubeLength;
            ReverseContours = reverseContours;
            RotateOpposite = rotateOpposite;
            DefaultCoolantDwellSeconds = defaultCoolantDwellSeconds;
            EnableBrake = enableBrake;
            EnableWAxis = enableWAxis;
            EnableDrillSafetyCovers = enableDrillSafetyCovers;
            ResourceManager.StoreObject(ID, this);
            Changed?.Invoke();
        }
    }
}
