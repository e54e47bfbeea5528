using System.Collections.Generic;

namespace Solsarel.Tech.Plasma
{
    /// <summary>
    /// Name and maker of the machine a technology file is for.
    /// </summary>
    public class MachineDescription
    {
        public string Name { get; set; }
        public string Manufacturer { get; set; }
    }

    /// <summary>
    /// A material with the thicknesses the machine cuts it in.
    /// </summary>
    public class Material
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public List<MaterialThicknessWrapper> Thicknesses { get; set; } = new List<MaterialThicknessWrapper>();
    }

    /// <summary>
    /// A material thickness in the file's linear unit (inch), with the name it goes by, e.g.
    /// 0.105 "12 GA".
    /// </summary>
    public class MaterialThicknessWrapper
    {
        public MaterialThicknessWrapper(double thickness, string friendlyName)
        {
            Thickness = thickness;
            FriendlyName = friendlyName;
        }

        public double Thickness { get; }
        public string FriendlyName { get; }
    }

    public class Gas
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
    }

    public class PlasmaProcess
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// A set of consumables (nozzle, shield, electrode ...) known by one name.
    /// </summary>
    public class Consumable { public string Name { get; set; } public string PartNumber { get; set; } public string Manufacturer { get; set; } }
    public class ConsumableGroup { public EntitySet<Consumable> GroupMembers { get; set; } }
    public class ConsumableGroupAlias
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public ConsumableGroup AliasedGroup { get; set; }
    }

    public class PlasmaQualityWrapper
    {
        public PlasmaQualityWrapper(int quality, string name)
        {
            Quality = quality;
            Name = name;
        }

        public int Quality { get; }
        public string Name { get; }
        public string DisplayValue => Name;
    }

    /// <summary>
    /// One row of the cut chart: the feed, torch height and kerf (file units, inch and inch per
    /// minute) for a material, thickness, process, consumable set, gases and quality.
    /// </summary>
    public class CutSetting
    {
        public int MaterialId { get; set; }
        public double MaterialThickness { get; set; }
        public int ProcessId { get; set; }
        public int ConsumableGroupId { get; set; }
        public int PlasmaGasId { get; set; }
        public int ShieldGasId { get; set; }
        public int Quality { get; set; }
        public double CutFeed { get; set; }
        public double CutHeight { get; set; }
        public double Kerf { get; set; }
    }
}
