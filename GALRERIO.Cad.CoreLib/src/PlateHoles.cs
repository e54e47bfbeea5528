/*
 * Holds a plate's holes and builds them either from shell detection or from an exported
 * dictionary. CreateFromShells makes one closed hole per detected hole feature, adds open wires
 * from the plate sides, moves the outer contour to index 0 and copies cutting attributes from
 * matching holes the plate already had. The Mark overrides rebuild the parent plate's shapes and
 * raise its change event after the base call. ToDataDictionary and FromDataDictionary write and
 * read the same per-hole keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Plates;
using WindMill.Archive;

namespace GALRERIO.Cad.CoreLib
{
    public class PlateHoles : HolesCollection<PlateHole>
    {
        public Plate ParentPlate;

        public static PlateHoles CreateFromShells(ShellsDetection d, Plate plate)
        {
            var holes = new PlateHoles();
            holes.ParentPlate = plate;
            // Without a successful detection the returned list stays empty.
            if (d != null && d.IsDetected)
            {
                foreach (HoleFeature f in d.Holes)
                {
                    f.IsSingleFaceCilindical(d.ShellFeature.OuterShell.Shell, d.ShellFeature.InnerShell.Shell);
                    var h = new PlateHole();
                    h.Parent = holes;

                    h.InnerWire = f.WireOnInnerShell;
                    h.OuterWire = f.WireOnOuterShell;
                    h.CuttingAttribute = HoleCuttingAttribute.Combined;
                    h.PlateHoleType = PlateHoleType.Hole;
                    h.CutLength = h.GetOuterOrInnerWire().LengthOfWire();
                    h.IsOpen = false;
                    // Blind holes get Engraved instead of the default Combined.
                    if (h.IsBlindHole)
                        h.CuttingAttribute = HoleCuttingAttribute.Engraved;
                    holes.Add(h);
                }
                AddOpenWiresHoles(plate, holes);
                // The outer contour is typed and moved to the front, so index 0 holds the plate's
                // outline after detection.
                PlateHole v1 = holes.FindOuterContour();
                v1.PlateHoleType = PlateHoleType.OuterContour;
                holes.Remove(v1);
                holes.Insert(0, v1);
            }
            // Cutting attributes held by the plate's current holes carry over: each new hole equal
            // to an old one takes the old hole's attribute.
            if (plate.Holes != null)
            {
                foreach (PlateHole h in holes)
                {
                    PlateHole same = plate.Holes.LookupByEqual(h);
                    if (same != null)
                        h.CuttingAttribute = same.CuttingAttribute;
                }
            }
            return holes;
        }

        /// <summary>
        /// Side 1 supplies the inner wires and side 0 the outer ones for each of the three
        /// open-wire groups, added in the order engraved, ignored, cut.
        /// </summary>
        private static void AddOpenWiresHoles(Plate plate, PlateHoles holes)
        {
            OCTopoDS_Compound innerWires = plate.PlateSides[1].OpenEngraved;
            OCTopoDS_Compound outerWires = plate.PlateSides[0].OpenEngraved;
            AddOpenWires(HoleCuttingAttribute.Engraved, holes, innerWires, outerWires);

            innerWires = plate.PlateSides[1].OpenIgnored;
            outerWires = plate.PlateSides[0].OpenIgnored;
            AddOpenWires(HoleCuttingAttribute.Ignore, holes, innerWires, outerWires);

            innerWires = plate.PlateSides[1].OpenCuttings;
            outerWires = plate.PlateSides[0].OpenCuttings;
            AddOpenWires(HoleCuttingAttribute.Combined, holes, innerWires, outerWires);
        }

        /// <summary>
        /// Pairs inner and outer wires by index, so the outer compound needs at least as many wires
        /// as the inner one. If either compound is null, nothing is added.
        /// </summary>
        private static void AddOpenWires(HoleCuttingAttribute attribute, PlateHoles holes, OCTopoDS_Compound innerWires, OCTopoDS_Compound outerWires)
        {
            if (innerWires != null && outerWires != null)
            {
                List<OCTopoDS_Wire> inners = innerWires.Wires().ToList();
                List<OCTopoDS_Wire> outers = outerWires.Wires().ToList();
                for (int i = 0; i < inners.Count; i++)
                {
                    var h = new PlateHole();
                    h.Parent = holes;

                    h.InnerWire = inners[i];
                    h.OuterWire = outers[i];
                    h.CuttingAttribute = attribute;
                    h.PlateHoleType = PlateHoleType.Hole;
                    h.CutLength = h.GetOuterOrInnerWire().LengthOfWire();
                    h.IsOpen = true;
                    holes.Add(h);
                }
            }
        }

        public static OCTopoDS_Face FaceFromPlanerWires(IEnumerable<OCTopoDS_Wire> wires)
        {
            // The wires are copied into a list and ordered by WireSorter before FaceBuilder builds
            // the face.
            return FaceBuilder.BuildFaceFromWires(WireSorter.SortWiresByMass(new List<OCTopoDS_Wire>(wires)), true, true);
        }

        public override void MarkBlindHolesAsIgnored()
        {
            // After the base call changes the attributes, the plate's as-built shapes are
            // invalidated and its compounds rebuilt from the holes before the change event is
            // raised.
            base.MarkBlindHolesAsIgnored();
            ParentPlate.InvalidateAsBuildShapes();
            ParentPlate.SetCompoundsFromHoles();
            ParentPlate.RaiseChanged("HoleCuttingAttributeChanged");
        }
        public override void MarkBlindHolesAsEngraved()
        {
            base.MarkBlindHolesAsEngraved();
            ParentPlate.InvalidateAsBuildShapes();
            ParentPlate.SetCompoundsFromHoles();
            ParentPlate.RaiseChanged("HoleCuttingAttributeChanged");
        }

        public override void MarkBlindHolesAsCuttings()
        {
            base.MarkBlindHolesAsCuttings();
            ParentPlate.InvalidateAsBuildShapes();
            ParentPlate.SetCompoundsFromHoles();
            ParentPlate.RaiseChanged("HoleCuttingAttributeChanged");
        }

        /// <summary>
        /// Convert to DataDictionary for export
        /// </summary>
        internal DataDictionary ToDataDictionary(ShapeSet shapeSet)
        {
            // Keys are prefixed by the hole's index: the first hole writes h0InnerWire,
            // h0OuterWire, h0CuttingAttribute, h0PlateHoleType and h0IsOpen. Wires are stored as
            // the values shapeSet.Add returns, enums as their names.
            var dd = new DataDictionary();
            dd.AddValue("Count", this.Count);
            int i = 0;
            foreach (PlateHole h in this)
            {
                string p = "h" + i;
                dd.AddValue(p + "InnerWire", shapeSet.Add(h.InnerWire));
                dd.AddValue(p + "OuterWire", shapeSet.Add(h.OuterWire));
                dd.AddValue(p + "CuttingAttribute", h.CuttingAttribute.ToString());
                dd.AddValue(p + "PlateHoleType", h.PlateHoleType.ToString());
                dd.AddValue(p + "IsOpen", h.IsOpen);
                i++;
            }
            return dd;
        }

        /// <summary>
        /// restore holes for imported plates
        /// </summary>
        internal static PlateHoles FromDataDictionary(DataDictionary ddHoles, ShapeSet shapeSet, Plate parent)
        {
            var holes = new PlateHoles();
            holes.ParentPlate = parent;
            // Reads the keys ToDataDictionary writes; Enum.Parse throws on a name that is no
            // member of the enum. CutLength is not stored but is worked out again from the wires.
            int c = ddHoles.GetInt32("Count");
            for (int i = 0; i < c; i++)
            {
                var h = new PlateHole() { Parent = holes };
                string p = "h" + i;
                h.InnerWire = ShapeSet.Wire(shapeSet[ddHoles.GetInt32(p + "InnerWire")]);
                h.OuterWire = ShapeSet.Wire(shapeSet[ddHoles.GetInt32(p + "OuterWire")]);
                h.CuttingAttribute = (HoleCuttingAttribute)Enum.Parse(typeof(HoleCuttingAttribute), ddHoles.GetString(p + "CuttingAttribute"));
                h.PlateHoleType = (PlateHoleType)Enum.Parse(typeof(PlateHoleType), ddHoles.GetString(p + "PlateHoleType"));
                h.CutLength = h.GetOuterOrInnerWire().LengthOfWire();
                h.IsOpen = ddHoles.GetBoolean(p + "IsOpen");
                holes.Add(h);
            }

            return holes;
        }
    }
}
