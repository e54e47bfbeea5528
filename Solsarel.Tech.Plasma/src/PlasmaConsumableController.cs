/*
 * Narrows a plasma technology's cut settings down to one selection and publishes it. A caller
 * stores one or more wished choices through the Select methods, and each call reruns Update.
 * Update matches the wishes against the repository in a fixed order and overwrites the fields with
 * the matched repository objects. It then rebuilds the offer list of every step, wraps the result
 * in a get-only ConsumableSelectionState in Selection, and raises PropertyChanged naming
 * Selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Solsarel.Core.Units;
using Solsarel.Tech.Plasma.Piercing;

namespace Solsarel.Tech.Plasma
{
    /// <summary>
    /// What is chosen from a plasma technology: material, thickness, consumables, gases, process,
    /// quality, and the cut setting that follows from them.
    /// </summary>
    public class ConsumableSelectionState
    {
        /// <summary>
        /// Each argument is stored as given, without checks, so null values are kept; Update passes
        /// null for the material, thickness and later steps when the repository offers nothing for
        /// them.
        /// </summary>
        public ConsumableSelectionState(Material activeMaterial, MaterialThicknessWrapper activeThickness,
            ConsumableGroupAlias activeConsumableGroup, Gas activePlasmaGas, Gas activeShieldGas,
            PlasmaProcess activeProcess, PlasmaQualityWrapper activeQuality, CutSetting activeCutSetting,
            UnitDetail activeLinearUnits, PierceSetting activePierceSetting)
        {
            ActiveMaterial = activeMaterial;
            ActiveThickness = activeThickness;
            ActiveConsumableGroup = activeConsumableGroup;
            ActivePlasmaGas = activePlasmaGas;
            ActiveShieldGas = activeShieldGas;
            ActiveProcess = activeProcess;
            ActiveQuality = activeQuality;
            ActiveCutSetting = activeCutSetting;
            ActiveLinearUnits = activeLinearUnits;
        }

        public Material ActiveMaterial { get; }
        public MaterialThicknessWrapper ActiveThickness { get; }
        public ConsumableGroupAlias ActiveConsumableGroup { get; }
        public Gas ActivePlasmaGas { get; }
        public Gas ActiveShieldGas { get; }
        public PlasmaProcess ActiveProcess { get; }
        public PlasmaQualityWrapper ActiveQuality { get; }
        public CutSetting ActiveCutSetting { get; }
        public UnitDetail ActiveLinearUnits { get; }
    }

    public interface IPlasmaConsumableController : INotifyPropertyChanged
    {
        ConsumableSelectionState Selection { get; }

        IReadOnlyList<Material> Materials { get; }
        IReadOnlyList<MaterialThicknessWrapper> Thicknesses { get; }
        IReadOnlyList<PlasmaProcess> Processes { get; }
        IReadOnlyList<ConsumableGroupAlias> ConsumableGroups { get; }
        IReadOnlyList<Gas> PlasmaGases { get; }
        IReadOnlyList<Gas> ShieldGases { get; }
        IReadOnlyList<PlasmaQualityWrapper> Qualities { get; }

        void SelectMany(ConsumableSelectionState state);
        void SelectMaterial(Material material);
        void SelectThickness(MaterialThicknessWrapper thickness);
        void SelectProcess(PlasmaProcess process);
        void SelectConsumableGroup(ConsumableGroupAlias group);
        void SelectPlasmaGas(Gas gas);
        void SelectShieldGas(Gas gas);
        void SelectQuality(PlasmaQualityWrapper quality);
    }

    /// <summary>
    /// Narrows a repository's cut chart step by step: material, thickness, process, consumable
    /// set, plasma gas, shield gas, quality. Each step offers only what the cut settings left by
    /// the steps before it hold. A wished choice is matched by id (thickness by value) against
    /// those offers, so objects read back from a file select the repository's own; a choice that
    /// is not offered falls back to the first offer. What is left at the end is the cut setting.
    /// </summary>
    public class PlasmaConsumableController : IPlasmaConsumableController
    {
        /// <summary>
        /// Source of every offer: Materials is read from it live on each access, while the other
        /// lists are rebuilt by Update.
        /// </summary>
        private readonly PlasmaTechRepository repo;
        /// <summary>
        /// These start as wishes; Update replaces each with the matching repository object or the
        /// first offer, so after every call they hold exactly what Selection shows.
        /// </summary>
        private Material material;
        private MaterialThicknessWrapper thickness;
        private PlasmaProcess process;
        private ConsumableGroupAlias group;
        private Gas plasmaGas;
        private Gas shieldGas;
        private PlasmaQualityWrapper quality;

        public PlasmaConsumableController(PlasmaTechRepository repo)
        {
            this.repo = repo;
            // Runs the narrowing with no wishes, so a new controller already selects the first
            // offer of every step; no handler can be attached yet, so the event reaches no one.
            Update();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ConsumableSelectionState Selection { get; private set; }

        public IReadOnlyList<Material> Materials => repo.Materials.Entities.Items;
        public IReadOnlyList<MaterialThicknessWrapper> Thicknesses { get; private set; }
        public IReadOnlyList<PlasmaProcess> Processes { get; private set; }
        public IReadOnlyList<ConsumableGroupAlias> ConsumableGroups { get; private set; }
        public IReadOnlyList<Gas> PlasmaGases { get; private set; }
        public IReadOnlyList<Gas> ShieldGases { get; private set; }
        public IReadOnlyList<PlasmaQualityWrapper> Qualities { get; private set; }

        /// <summary>
        /// The state's cut setting, linear units and pierce setting are not read: the cut setting
        /// is derived again from the other choices. All wishes are set before a single Update, so
        /// one event is raised for the whole state.
        /// </summary>
        public void SelectMany(ConsumableSelectionState state)
        {
            material = state.ActiveMaterial;
            thickness = state.ActiveThickness;
            process = state.ActiveProcess;
            group = state.ActiveConsumableGroup;
            plasmaGas = state.ActivePlasmaGas;
            shieldGas = state.ActiveShieldGas;
            quality = state.ActiveQuality;
            Update();
        }

        /// <summary>
        /// Each Select keeps the other stored choices, so after a new material the process, for
        /// example, stays wherever the new rows still hold its id, and otherwise falls back to the
        /// first offer.
        /// </summary>
        public void SelectMaterial(Material material) { this.material = material; Update(); }
        public void SelectThickness(MaterialThicknessWrapper thickness) { this.thickness = thickness; Update(); }
        public void SelectProcess(PlasmaProcess process) { this.process = process; Update(); }
        public void SelectConsumableGroup(ConsumableGroupAlias group) { this.group = group; Update(); }
        public void SelectPlasmaGas(Gas gas) { plasmaGas = gas; Update(); }
        public void SelectShieldGas(Gas gas) { shieldGas = gas; Update(); }
        public void SelectQuality(PlasmaQualityWrapper quality) { this.quality = quality; Update(); }

        private void Update()
        {
            // Matched by Id, so an equal object read from a file selects the repository's own; a
            // missing or unknown material takes the first one, and no materials give null.
            material = Materials.FirstOrDefault(m => m.Id == material?.Id) ?? Materials.FirstOrDefault();
            // A null material, or one whose Thicknesses is null, offers an empty list, which
            // leaves thickness null below.
            Thicknesses = material?.Thicknesses ?? new List<MaterialThicknessWrapper>();
            // Matched by value within the tolerance of SameThickness; a null wish never matches
            // and so takes the first thickness.
            thickness = Thicknesses.FirstOrDefault(t => SameThickness(t.Thickness, thickness?.Thickness)) ?? Thicknesses.FirstOrDefault();

            // With no thickness no row matches, because SameThickness rejects a missing value, so
            // every later step then gets empty offers.
            var rows = repo.CutSettings.Entities.Items
                .Where(c => c.MaterialId == material?.Id && SameThickness(c.MaterialThickness, thickness?.Thickness)).ToList();
            // The call order is the narrowing order, and each step sees only the rows left by
            // those before it. Example: rows for processes 1 and 2 with a wish of 3 pick process
            // 1, the earlier of the two in the repository's list, and drop the process 2 rows
            // before consumable groups are offered.
            process = Narrow(repo.Processes, p => p.Id, process, c => c.ProcessId, ref rows, out var processes);
            group = Narrow(repo.ConsumableGroups, g => g.Id, group, c => c.ConsumableGroupId, ref rows, out var groups);
            // Plasma and shield gas both offer from the same gas set, but each is keyed on its own
            // row column.
            plasmaGas = Narrow(repo.Gases, g => g.Id, plasmaGas, c => c.PlasmaGasId, ref rows, out var plasmaGases);
            shieldGas = Narrow(repo.Gases, g => g.Id, shieldGas, c => c.ShieldGasId, ref rows, out var shieldGases);
            // Qualities use their Quality value as their id.
            quality = Narrow(repo.Qualities, q => q.Quality, quality, c => c.Quality, ref rows, out var qualities);
            // The lists are replaced, not changed in place, so a list read earlier still holds the
            // former offers.
            Processes = processes;
            ConsumableGroups = groups;
            PlasmaGases = plasmaGases;
            ShieldGases = shieldGases;
            Qualities = qualities;

            // The first row left after all five steps is the cut setting; it is null when no row
            // remains, for example for a material without thicknesses.
            var cut = rows.FirstOrDefault();
            Selection = new ConsumableSelectionState(material, thickness, group, plasmaGas, shieldGas, process,
                quality, cut, repo.LinearUnits, null);
            // Only Selection is named, although the offer lists change with it; a handler that
            // shows the lists must read them again here.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Selection)));
        }

        /// <summary>
        /// Offers the entities that the remaining rows use, picks the wished one or the first, and
        /// keeps only the rows of the pick.
        /// </summary>
        private static T Narrow<T>(EntitySet<T> all, Func<T, int> id, T wished, Func<CutSetting, int> key,
            ref List<CutSetting> rows, out IReadOnlyList<T> offered) where T : class
        {
            // A ref parameter can't be used inside a lambda, so the rows are first copied to a
            // local.
            var remaining = rows;
            // Offers keep the repository's order and list each entity once, however many rows use
            // it.
            offered = all.Entities.Items.Where(e => remaining.Any(c => key(c) == id(e))).ToList();
            // Matched by id, not by reference. A null wish, or one not offered, takes the first
            // offer; an empty offer gives null.
            var pick = offered.FirstOrDefault(e => wished != null && id(e) == id(wished)) ?? offered.FirstOrDefault();
            // With no pick the rows are left unfiltered, so the next step still sees all of them.
            if (pick != null)
                rows = rows.Where(c => key(c) == id(pick)).ToList();
            return pick;
        }

        /// <summary>
        /// Values within 1e-6 count as equal, so 0.25 and 0.2500000004 match; a missing value never
        /// matches.
        /// </summary>
        private static bool SameThickness(double a, double? b)
        {
            return b.HasValue && Math.Abs(a - b.Value) < 1e-6;
        }
    }
}
