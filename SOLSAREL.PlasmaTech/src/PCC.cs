using System;
using System.Linq;
using Solsarel.Tech.Plasma;

namespace SOLSAREL.PlasmaTech
{
    /// <summary>
    /// Picks materials and thicknesses from a plasma technology repository.
    /// </summary>
    public static class PCC
    {
        /// <summary>
        /// The machine's default material is the first of its file; null when it has none.
        /// </summary>
        public static Material GetDefaultMaterial(PlasmaTechRepository repo)
        {
            return repo.Materials.Entities.Items.FirstOrDefault();
        }

        /// <summary>
        /// The thickness of the material nearest to thicknessMM (millimetres; the repository's
        /// thicknesses are inches). The material's thicknesses are taken from the repository's
        /// material of the same id when there is one. Null without material or thicknesses.
        /// </summary>
        public static MaterialThicknessWrapper FindThickness(PlasmaTechRepository repo, Material material, double thicknessMM)
        {
            if (material == null)
                return null;
            var m = repo.Materials.Entities.Items.FirstOrDefault(x => x.Id == material.Id) ?? material;
            return m.Thicknesses.OrderBy(t => Math.Abs(t.Thickness * 25.4 - thicknessMM)).FirstOrDefault();
        }

        /// <summary>
        /// The repository's material with that abbreviation (ignoring case), one that has the
        /// thickness first; the default material when none has the abbreviation.
        /// </summary>
        public static Material GetMaterialByAbbreviationOrDefault(PlasmaTechRepository repo, string abbreviation, MaterialThicknessWrapper thickness)
        {
            var found = repo.Materials.Entities.Items
                .Where(m => string.Equals(m.Abbreviation, abbreviation, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(m => thickness != null && m.Thicknesses.Any(t => Math.Abs(t.Thickness - thickness.Thickness) < 1e-6))
                .FirstOrDefault();
            return found ?? GetDefaultMaterial(repo);
        }
    }
}
