/*
 * Builds hook-shaped cutting solids from five dimensions and keeps each one for reuse.
 * GetHookShape looks up a static dictionary whose comparer treats two keys as equal when every
 * dimension matches within OCUtils.EqualValue. Only on a miss does it call DoCreateHookShape,
 * which draws a six-point outline in the XZ plane, may fillet it, and extrudes it along Y. The
 * cache is shared by all callers and nothing is ever removed from it, so equal inputs return the
 * same shape instance.
 */
namespace GALRERIO.Cad.CoreLib.PosHelpers
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using System.Collections.Generic;

    public class HookShapeCache
    {
        /// <summary>
        /// Static and unbounded: an entry added here stays for the life of the process.
        /// </summary>
        private static Dictionary<HookShapeParam, OCTopoDS_Shape> _hookShapes = new Dictionary<HookShapeParam, OCTopoDS_Shape>(new HookShapeComparer());

        public static OCTopoDS_Shape GetHookShape(double w, double h, double l, double overlap, double slotW)
        {
            // The key holds the raw arguments. The zero-overlap and oversize-slot substitutions in
            // DoCreateHookShape happen after the lookup, so they play no part in matching.
            HookShapeParam key = new HookShapeParam(w, h, l, overlap, slotW);
            if (!_hookShapes.ContainsKey(key))
            {
                _hookShapes.Add(key, DoCreateHookShape(w, h, l, overlap, slotW));
            }
            return _hookShapes[key];
        }

        private static OCTopoDS_Shape DoCreateHookShape(double w, double h, double l, double overlap, double slotW)
        {
            double width = w;
            double r2 = h;
            double lengt = l;
            double overL = overlap;
            double slotw = slotW;
            // A zero overlap is replaced by 0.5; negative values pass through unchanged.
            if (overL == 0.0)
            {
                overL = 0.5;
            }
            // When the slot is at least as long as the hook, the slot is shrunk to a fifth of the
            // length: with l = 8 and slotW = 8 it becomes 0.2 * 8 = 1.6.
            if ((lengt - slotw) <= 0.0)
            {
                slotw = 0.2 * lengt;
            }
            double x = width * 0.5;
            OCgp_Pnt[] pntArray1 = new OCgp_Pnt[6];
            double n = x - (PosHelperLocation.HOOK_SHAPE_SLOT_RATIO * width);
            double y = x;
            double num7 = -x;
            double num8 = 0.0;
            // With the PosHelperSize defaults (w 6, l 8, overlap 5, slot 3): x = 3, so the left
            // side sits at -3. The slot step is at z = 5 + 3 = 8, the right side starts at z = 8.2
            // and the top edge is at z = 8 + 5 = 13. The narrow lower part ends at x = 3 -
            // HOOK_SHAPE_SLOT_RATIO * 6.
            double num9 = overL + slotw;
            double num10 = lengt + overL;
            pntArray1[0] = new OCgp_Pnt(n, 0.0, num8);
            pntArray1[1] = new OCgp_Pnt(n, 0.0, num9);
            pntArray1[2] = new OCgp_Pnt(y, 0.0, num9 + 0.2);
            pntArray1[3] = new OCgp_Pnt(y, 0.0, num10);
            pntArray1[4] = new OCgp_Pnt(num7, 0.0, num10);
            pntArray1[5] = new OCgp_Pnt(num7, 0.0, num8);
            OCTopoDS_Shape shape = null;
            PosHelperLocation.MakeFaceResult result = PosHelperLocation.MakeFaceFromPoints(pntArray1);
            // Fillets are only attempted for widths above 4. If the 2D fillet build fails, the
            // plain face is used, so a shape is still produced.
            if (width > 4.0)
            {
                OCBRepFilletAPI_MakeFillet2d fillet = new OCBRepFilletAPI_MakeFillet2d(result.Face);
                // Radius 1.5 goes on wire vertices 3 and 4 and radius 0.6 on vertex 2, counted in
                // the order MakeWireResult lists them.
                fillet.AddFillet(result.MakeWireResult.Vertices[3], 1.5);
                fillet.AddFillet(result.MakeWireResult.Vertices[4], 1.5);
                fillet.AddFillet(result.MakeWireResult.Vertices[2], 0.6);
                fillet.Build();
                if (fillet.IsDone())
                {
                    shape = fillet.Shape();
                }
                else
                {
                    shape = result.Face;
                }
            }
            else
            {
                shape = result.Face;
            }
            // The outline is shifted by half of h along Y and then extruded by h along reversed Y,
            // so the solid's thickness straddles the outline's original plane.
            shape = OCUtils.TranslateShape(shape, OCgp.DY(), 0.5 * r2);
            shape = OCUtils.MakePrism(shape, OCgp.DY().Reversed(), 0.0, r2);
            return shape;
        }

        /// <summary>
        /// Compares keys field by field with OCUtils.EqualValue, so dimensions that differ only
        /// slightly share one cached shape.
        /// </summary>
        private class HookShapeComparer : IEqualityComparer<HookShapeCache.HookShapeParam>
        {
            public bool Equals(HookShapeCache.HookShapeParam x, HookShapeCache.HookShapeParam y)
            {
                if (!OCUtils.EqualValue(x.Width, y.Width))
                {
                    return false;
                }
                if (!OCUtils.EqualValue(x.Height, y.Height))
                {
                    return false;
                }
                if (!OCUtils.EqualValue(x.Length, y.Length))
                {
                    return false;
                }
                if (!OCUtils.EqualValue(x.OverLap, y.OverLap))
                {
                    return false;
                }
                if (!OCUtils.EqualValue(x.SlotWidth, y.SlotWidth))
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// A constant hash puts every key in the same bucket, so the dictionary decides matches
            /// through Equals alone. A hash built from the values could separate keys that
            /// EqualValue treats as equal.
            /// </summary>
            public int GetHashCode(HookShapeCache.HookShapeParam obj) => 
                0;
        }

        /// <summary>
        /// Holds the five raw arguments of GetHookShape; it is only used as a dictionary key.
        /// </summary>
        private class HookShapeParam
        {
            public double Width;
            public double Height;
            public double Length;
            public double OverLap;
            public double SlotWidth;

            public HookShapeParam(double w, double h, double l, double o, double s)
            {
                this.Width = w;
                this.Height = h;
                this.Length = l;
                this.OverLap = o;
                this.SlotWidth = s;
            }
        }
    }
}
