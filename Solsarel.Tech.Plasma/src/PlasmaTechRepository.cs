/*
 * Loads a machine file into in-memory entity lists. The factory reads the whole file as text,
 * deserializes it into MachineFile and resolves its unit name through the unit provider. It passes
 * both to the repository constructor, which copies each list into an EntitySet. The controller
 * then narrows cut settings against these sets.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Solsarel.Core;
using Solsarel.Core.Units;

namespace Solsarel.Tech.Plasma
{
    /// <summary>
    /// Wraps one entity type's list; callers reach it as Entities.Items.
    /// </summary>
    public class EntitySet<T>
    {
        public EntitySet(IEnumerable<T> items)
        {
            // ToList copies the items, so later changes to the source list don't reach the set; a
            // null source throws ArgumentNullException.
            Entities = new EntityItems<T> { Items = items.ToList() };
        }

        public EntityItems<T> Entities { get; }
    }

    public class EntityItems<T>
    {
        /// <summary>
        /// The setter is internal, so only this assembly can swap the list.
        /// </summary>
        public IReadOnlyList<T> Items { get; internal set; }
    }

    /// <summary>
    /// The technology of one machine as read from its machine file.
    /// </summary>
    public class PlasmaTechRepository
    {
        /// <summary>
        /// Code outside this assembly can't call this constructor and gets its repositories from
        /// PlasmaTechRepositoryFactory.Create.
        /// </summary>
        internal PlasmaTechRepository(MachineFile file, UnitDetail linearUnits)
        {
            Description = file.Description;
            // Holds the resolved unit, not the unit name stored in the file.
            LinearUnits = linearUnits;
            Materials = new EntitySet<Material>(file.Materials);
            Gases = new EntitySet<Gas>(file.Gases);
            Processes = new EntitySet<PlasmaProcess>(file.Processes);
            ConsumableGroups = new EntitySet<ConsumableGroupAlias>(file.ConsumableGroups);
            Qualities = new EntitySet<PlasmaQualityWrapper>(file.Qualities);
            CutSettings = new EntitySet<CutSetting>(file.CutSettings);
        }

        public MachineDescription Description { get; }
        public UnitDetail LinearUnits { get; }
        public EntitySet<Material> Materials { get; }
        public EntitySet<Gas> Gases { get; }
        public EntitySet<PlasmaProcess> Processes { get; }
        public EntitySet<ConsumableGroupAlias> ConsumableGroups { get; }
        public EntitySet<PlasmaQualityWrapper> Qualities { get; }
        public EntitySet<CutSetting> CutSettings { get; }
    }

    /// <summary>
    /// The machine file (*.jdptr) as stored: JSON of these members.
    /// </summary>
    internal class MachineFile
    {
        /// <summary>
        /// Every member starts with a value, so the empty MachineFile that Create substitutes for a
        /// null result gives empty lists and the unit name "in".
        /// </summary>
        public MachineDescription Description { get; set; } = new MachineDescription();
        public string LinearUnits { get; set; } = "in";
        public List<Material> Materials { get; set; } = new List<Material>();
        public List<Gas> Gases { get; set; } = new List<Gas>();
        public List<PlasmaProcess> Processes { get; set; } = new List<PlasmaProcess>();
        public List<ConsumableGroupAlias> ConsumableGroups { get; set; } = new List<ConsumableGroupAlias>();
        public List<PlasmaQualityWrapper> Qualities { get; set; } = new List<PlasmaQualityWrapper>();
        public List<CutSetting> CutSettings { get; set; } = new List<CutSetting>();
    }

    public class PlasmaTechRepositoryFactory
    {
        private readonly IUnitDetailProvider unitDetailProvider;
        private readonly IObjectSerializer serializer;

        public PlasmaTechRepositoryFactory(IUnitDetailProvider unitDetailProvider, IObjectSerializer serializer)
        {
            this.unitDetailProvider = unitDetailProvider;
            this.serializer = serializer;
        }

        /// <summary>
        /// A missing file throws FileNotFoundException (a null name ArgumentNullException); an
        /// empty file gives a repository without a name and without materials.
        /// </summary>
        public PlasmaTechRepository Create(string machineFile)
        {
            // The whole file is read into memory before deserializing; a null result is replaced
            // by an empty MachineFile rather than passed on.
            var file = serializer.Deserialize<MachineFile>(File.ReadAllText(machineFile)) ?? new MachineFile();
            // The stored unit name is resolved once here, and the repository keeps only the
            // resolved unit.
            return new PlasmaTechRepository(file, unitDetailProvider.GetUnit(file.LinearUnits));
        }
    }
}
