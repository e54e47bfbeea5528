/*
 * Turns OpenCASCADE wires and faces into plate and nesting-bin CAM objects. The MakePlate
 * overloads build a planar face from wires, or a compound of the wires if no face results.
 * MakePlate_ then sorts the shape's wires, fixes each one's winding and wraps them as outer or
 * inside ContourItems in a PlateCamItem. MakeNesting shifts a face built from wires so its box
 * starts at the origin, while MakeRawPlateNesting and MakeBinFace build a rectangular bin of given
 * size. MakeNesting and MakePlate catch exceptions, pass them to Log and return null.
 */
using BELTETRA.OCDotNet;
using Solsarel.Core;
using Solsarel.Core.Units;
using Solsarel.Tech.Plasma;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.WindingMaking;
using SOLSAREL.PlasmaTech;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SOLSAREL.Models
{
    public static class PlateMaker
    {
        /// <summary>
        /// Builds an empty job using the machine's default material and the nearest available
        /// thickness.
        /// </summary>
        public static PlateCamModel MakeDefaultModelWithMaterial(double thickness = 1.0)
        {
            var file = MachineDefaultParams.Instance.ResolveMachineFile();
            var techRepo = new PlasmaTechRepositoryFactory(new DefaultUnitDetailProvider(),
                new JsonObjectSerializer(new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore,
                Formatting = Formatting.Indented })).Create(file);
            var material = PCC.GetDefaultMaterial(techRepo);
            var thicknesss = PCC.FindThickness(techRepo, material, thickness);
            return new PlateCamModel(new JD2Material(material, thicknesss));        
        }
        /// <summary>
        /// Returns the face's width, height and its bounding box; the box includes the face's
        /// tolerance.
        /// </summary>
        public static void GetBinSize(OCTopoDS_Face face2D, out double dimX, out double dimY, out OCBnd_Box bndBox)
        {
            bndBox = new OCBnd_Box();
            OCBRepBndLib.Add(face2D, bndBox, true);
            var pm = bndBox.CornerMax();
            var pn = bndBox.CornerMin();
            // Sizes come from the box corners. Example: corners (-1, -1) and (9, 4) give dimX 10
            // and dimY 5.
            dimX = pm.X() - pn.X();
            dimY = pm.Y() - pn.Y();
        }

        public static PlateCamNesting MakeNesting(string name, IEnumerable<OCTopoDS_Wire> wires)
        {
            try
            {
                var face = OCUtils.BuildPlanerFaceFromWires(wires);
                // The size is read before the shift below, which is fine because a translation
                // does not change width or height.
                GetBinSize(face, out double x, out double y, out var bnd);
         
                var x0 = bnd.CornerMin().X();
                var y0 = bnd.CornerMin().Y();
                // The face is shifted so its bounding box starts at (0, 0), making the nesting bin
                // local; example: a min corner of (100, 50) moves by (-100, -50).
                if (x0.IsZero() == false || y0.IsZero() == false)
                {
                    var trsf = new OCgp_Trsf();
                    trsf.SetTranslation(new OCgp_Vec(-x0, -y0, 0));
                    face = face.Transformed(trsf);
                }

                // The nesting gets the face already moved to the origin, together with its box
                // size.
                return new PlateCamNesting(face, x, y) { Name = name };
            }
            catch (Exception ex)
            {
                Log(ex);
                return null;
            }

        }
        public static PlateCamItem MakePlate(string name, IEnumerable<OCTopoDS_Wire> wires, double thickness = 0)
        {
            try
            {
                // If no planar face can be built from the wires, the wires are grouped into a
                // compound instead. MakePlate_ still reads wires from that compound.
                OCTopoDS_Shape shape = OCUtils.BuildPlanerFaceFromWires(wires);
                if (shape == null)
                    shape = wires.ToCompound();
                return MakePlate(name, shape, thickness);
            }
            catch(Exception ex)
            {
                Log(ex);
                return null;
            }
        }
        public static PlateCamItem MakePlate(string name, OCTopoDS_Shape face, double thickness)
        {
            try
            {
                // Any exception from contour building is caught here, so callers only see null.
                return MakePlate_(name, face, thickness);
            }
            catch (Exception ex)
            {
                Log(ex);
                return null;
            }
        }
        public static readonly string LAYER_OUTSIDE = "Outside";
        public static readonly string LAYER_INSIDE = "Inside";
        private static PlateCamItem MakePlate_(string name, OCTopoDS_Shape shape, double thickness)
        {
            // A null shape gives a null plate without throwing.
            if (shape == null)
                return null;
            // Color and layer are set once per loop. The first wire keeps Black and Outside, and
            // once idx passes 0 every later wire stays Red and Inside.
            var curColor = System.Drawing.Color.Black;
            var curLayer = LAYER_OUTSIDE;
            var contours = new List<ContourItem>();
            var idx = 0;
            // Wires are sorted by mass, so the first is treated as the outer outline and the rest
            // as holes.
            foreach (var wire in OCUtils.SortWiresByMass(shape.Wires().ToList()))
            {
                var dirWire = wire;
                // The winding is tested on a 2D point sampling of the wire made with the default
                // segmentation parameters. It is not tested on the curve itself.
                var isClockWise = TopoCast.To2D(WindingMaker.GetSegementatedWire(dirWire,
                    CalclationParameters.Default.MakeSegmentParam())).IsClockWise();
                var isInside = false;
                if (idx > 0)
                {
                    isInside = true;
                    curColor = System.Drawing.Color.Red;
                    curLayer = LAYER_INSIDE;
                    // Holes are forced counter-clockwise and the outer outline clockwise, so all
                    // cuts share a consistent direction.
                    if (isClockWise)
                    {
                        dirWire = dirWire.Reversed().AsWire();
                    }
                }
                else
                {
                    if (!isClockWise)
                    {
                        dirWire = dirWire.Reversed().AsWire();
                    }
                }

                // Plates built here never mark a contour as a hard bend line.
                var isHardBendLine = false;
                var info = new ContourWiresInfo(dirWire, isHardBendLine, isInside);
                contours.Add(new ContourItem(info, curColor, 1, null, curLayer));
                idx++;
            }

            // The plate keeps the unreversed shape as its face. Only the contours carry the
            // corrected directions.
            return new PlateCamItem(name, shape, contours, thickness);
        }

        public  static PlateCamNesting MakeRawPlateNesting(double dimX, double dimY, OCgp_Pnt2d org = null)
        {
            // The same org shifts the bin face and is also passed to the nesting, so both agree on
            // the bin's placement.
            var binFace = MakeBinFace(dimX, dimY, org);
            return new PlateCamNesting(binFace, dimX, dimY, org);
        }

        public static OCTopoDS_Face MakeBinFace(double dimX, double dimY, OCgp_Pnt2d org)
        {
            var binFace = MakeBinFace(dimX, dimY);
            if (org != null)
            {
                // The bin is moved by the vector from org to the origin, i.e. by minus org.
                var vec = org.VecTo(OCgp.Origin2d()).To3D();
                // Example: org (10, 5) moves the 0..dimX by 0..dimY bin so its lower-left corner
                // lands at (-10, -5).
                binFace = binFace.Translated(vec);
            }
            return binFace;
        }

        public static OCTopoDS_Face MakeBinFace(double dimX, double dimY)
        {
            // Builds a dimX by dimY face on the plane through the origin with normal Z, bounded by
            // the parameter ranges 0..dimX and 0..dimY.
            return new OCBRepBuilderAPI_MakeFace(new OCgp_Pln(OCgp.Origin(), OCgp.DZ()), 0, dimX, 0, dimY).Face();
        }

        private static void Log(Exception err)
        {
        }

    }
}
