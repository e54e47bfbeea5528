using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using GALRERIO.Cad.CoreLib.PosHelpers;

namespace GALRERIO.Cad.CoreLib.Algorithms
{

    /// <summary>
    /// Basic input for the mitter algo
    /// </summary>
    public class MitterInputData
    {
        /// <summary>
        /// Cutting plane
        /// </summary>
        public OCgp_Ax2 Ax2;

        /// <summary>
        /// Shape to mitter
        /// </summary>
        public OCTopoDS_Shape Shape;

        /// <summary>
        /// Anything can be stored here
        /// </summary>
        public object UserData;
    }

    /// <summary>
    /// Helper class, can be used for calculating the mitter on two tube ends
    /// </summary>
    public class TubeMitterInfo
    {
        /// <summary>
        /// The tube that the end belongs to
        /// </summary>
        public Tube Tube;

        /// <summary>
        /// 0: The start of the tube, 1: the end of the tube
        /// </summary>
        public int End;

        /// <summary>
        /// Fraction from point to center
        /// </summary>
        public double Param;

        /// <summary>
        /// Constructor for creating for a given tube and end
        /// </summary>
        /// <param name="t">The tube to mitter on</param>
        /// <param name="end">0: start, 1: end</param>
        public TubeMitterInfo(Tube t, int end)
        {
            Tube = t;
            End = end;
            // The start end uses 0.2 and the end end uses 0.8. Both are fractions along the tube,
            // used as the inner limit of the sub-shape that gets cut.
            Param = End == 0 ? 0.2 : 0.8;
        }

        /// <summary>
        /// The end point of the tube
        /// </summary>
        public OCgp_Pnt Point
        {
            get { return Tube.Point(End); }
        }
    }



    /// <summary>
    /// Input for the MitterAlgo to calculate mitter on all shapes in ShapesToMitter
    /// </summary>
    public class MitterInput
    {
        /// <summary>
        /// Creates a MitterInputData from the input TubeMitterInfo
        /// </summary>
        /// <param name="e">The mitter information</param>
        /// <returns>Mitter input data to use in the MitterInput</returns>
        public static MitterInputData CreateMitterInputData(TubeMitterInfo e)
        {
            Tube tube = e.Tube;

            var md = new MitterInputData();
            TubeParams tp = new TubeParams(tube);
            md.UserData = tp;

            // paramFactor is worked out here but never used below.
            double paramFactor = 0.6 * tube.MaterialDescription.MaxProfileSize / tube.Length;
            if (e.End == 0)
            {
                // For the start end the sub-shape runs from -1 to Param. For the other end it runs
                // from Param to 2.0. Values outside 0..1 appear to reach past the ends of the tube
                // so the end is fully covered.
                tp.Param1 = -1;
                tp.Param2 = e.Param;
                // The plane direction points back along the tube, the opposite of its own end. The
                // start uses direction 1 and the end uses direction 0.
                md.Ax2 = new OCgp_Ax2(tube.Point(0), tube.GetDirection(1), tube.UpVector);
            }
            else
            {
                tp.Param1 = e.Param;
                tp.Param2 = 2.0;
                md.Ax2 = new OCgp_Ax2(tube.Point(1), tube.GetDirection(0), tube.UpVector);
            }

            md.Shape = tube.CreateSubShape(tp.Param1, tp.Param2);
            return md;
        }

        /// <summary>
        /// List of the shapes to mitter
        /// </summary>
        public List<MitterInputData> ShapesToMitter = new List<MitterInputData>();

        /// <summary>
        /// Flag to make position aids
        /// </summary>
        public bool MakePosAid = false;

        /// <summary>
        /// Size of the position aid
        /// </summary>
        public double PosAidSize = 3.0;

        /// <summary>
        /// The type of position aid to make
        /// </summary>
        public PositionHelperMitterShape PosAidShapeType;
    }

    /// <summary>
    /// Output from the MitterAlgo
    /// </summary>
    public class MitterOutput
    {
        /// <summary>
        /// The resulting mitter results, same count as Input.ShapesToMitter
        /// </summary>
        public List<MitterResult> ResultList = new List<MitterResult>();
    }

    /// <summary>
    /// MitterResult
    /// </summary>
    public class MitterResult
    {
        public MitterInputData Input; 
        /// <summary>
        /// The resulting shape
        /// </summary>
        public OCTopoDS_Shape Shape;

        /// <summary>
        /// This can be used to remake the shape from the Shape coordinates
        /// </summary>
        /// <param name="tp">Input params</param>
        /// <returns>The resulting shape</returns>
        public OCTopoDS_Shape CreateNewTubeShape(TubeParams tp)
        {
            FixedStraightTube t = tp.Tube as FixedStraightTube;
            OCTopoDS_Shape result = null;

            // Only works for a FixedStraightTube. Any other tube type gives null t here. Returns
            // null when the section cannot be cut.
            OCTopoDS_Shape sectionShape = CutSectionOfStraightTube.CutSectionOfTube(t, tp.Param1, tp.Param2);
            if (sectionShape != null)
                result = OCUtils.FuseShape(sectionShape, Shape);
            return result;

        }
    }

    /// <summary>
    /// MitterAlgo is used to calculate the mitter on a number of shapes.
    /// </summary>
    public class MitterAlgo
    {

        MitterInput _input;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="input">Input input</param>
        public MitterAlgo(MitterInput input)
        {
            _input = input;
        }

        /// <summary>
        /// Trims every unordered pair once, with i &lt; j. A result that has already been cut is
        /// passed on into its later pairs, so the order of ShapesToMitter affects the outcome.
        /// </summary>
        public MitterOutput Calculate()
        {

            var result = CreateResultList();
            for (int i = 0; i < result.ResultList.Count; i++)
            {
                MitterResult iResult = result.ResultList[i];

                for (int j = i + 1; j < result.ResultList.Count; j++)
                {
                    MitterResult jResult = result.ResultList[j];

                    TrimMitter(iResult, jResult);
                }
            }
            return result;
        }

        private MitterOutput CreateResultList()
        {
            var result = new MitterOutput();
            for (int i = 0; i < _input.ShapesToMitter.Count; i++)
            {
                MitterResult mr = new MitterResult();
                mr.Input = _input.ShapesToMitter[i];
                mr.Shape = _input.ShapesToMitter[i].Shape;

                result.ResultList.Add(mr);
            }
            return result;
        }

        private void TrimMitter(MitterResult i1, MitterResult i2)
        {
            var line1 = new OCGeom_Line(new OCgp_Lin(i1.Input.Ax2.Location(), i1.Input.Ax2.Direction()));
            var line2 = new OCGeom_Line(new OCgp_Lin(i2.Input.Ax2.Location(), i2.Input.Ax2.Direction()));

            double p1, p2;

            // Find the intersection point, or where to store a position aid.
            bool intersect = OCUtils.IntersectLineLine(line1, line2, out p1, out p2);
            OCgp_Pnt aidLocation = null;
            // When the lines cross, the aid sits on line1 at the crossing. When they do not, it
            // sits at the midpoint of the two plane origins.
            if (intersect)
            {
                var p1Pnt = line1.Value(p1);
                var p2Pnt = line2.Value(p2);
                aidLocation = p1Pnt;

            }
            else
            {
                aidLocation = OCUtils.MidPoint(i1.Input.Ax2.Location(), i2.Input.Ax2.Location());
            }

            if (aidLocation == null)
                return;

            // Find the direction to use from the dirs of location

            OCgp_Dir dz;
            OCgp_Dir i1Dir = i1.Input.Ax2.Direction();
            OCgp_Dir i2Dir = i2.Input.Ax2.Direction();

            // Two ends facing the same way have no miter between them, so the pair is skipped.
            if (OCUtils.EqualDir(i1Dir, i2Dir))
            {
                return;
            }

            // For opposite directions, the box keeps i1's direction and takes its Y axis as dz.
            // The cut then lies on a plane normal to the shared axis.
            if (OCUtils.IsParallel(i1Dir, i2Dir))
            {
                dz = i1.Input.Ax2.YDirection();

            }
            else
            {
                // Otherwise each cut normal is at right angles to both the bisector (i1 + i2) and
                // the plane normal dz. This places the cut on the bisecting plane, with the two
                // sides facing opposite ways.
                OCgp_Dir addedDirs = new OCgp_Dir(i1Dir.XYZ().Added(i2Dir.XYZ()));
                dz = i1Dir.Crossed(i2Dir);

                i1Dir = addedDirs.Crossed(dz);
                i2Dir = addedDirs.Crossed(dz).Reversed();
            }


            // Make the cutting shapes
            double boxSize = 10000; // 10 meters box, should be enough!

            double offset = 0.0;

            OCTopoDS_Shape cut1 = GetCuttingBox(boxSize, aidLocation, i1Dir, dz, offset, _input.MakePosAid, _input.PosAidSize, false, _input.PosAidShapeType);
            OCTopoDS_Shape cut2 = GetCuttingBox(boxSize, aidLocation, i2Dir, dz, offset, _input.MakePosAid, _input.PosAidSize, true, _input.PosAidShapeType);

            OCTopoDS_Shape cutShape1 = OCUtils.CutShape(i1.Shape, cut1);
            // When the cut fails, the shape from before is kept.
            if (cutShape1 != null)
                i1.Shape = cutShape1;

            OCTopoDS_Shape cutShape2 = OCUtils.CutShape(i2.Shape, cut2);
            if (cutShape2 != null)
                i2.Shape = cutShape2;
        }

        /// <summary>
        /// Creates a cutting box at the given point, optionally with a position aid.
        /// </summary>
        public static OCTopoDS_Shape GetCuttingBox(double boxSize, OCgp_Pnt point, OCgp_Dir dz, OCgp_Dir dy, double offset, bool posAid, double radius, bool female, PositionHelperMitterShape shapeType)
        {
            // With posAid off, radius, female and shapeType are ignored.
            if (posAid)
            {
                return GetCuttingBoxWithPosAid(boxSize, point, dz, dy, offset, radius, female, shapeType);
            }
            else
            {
                return GetCuttingBox(boxSize, point, dz, dy, offset);
            }
        }


        private static OCTopoDS_Shape GetCuttingBox(
                                    double boxSize, OCgp_Pnt point,
                                    OCgp_Dir dz, OCgp_Dir dy, double offset)
        {
            // A box that is centered in X and Y and reaches from -offset up to boxSize - offset
            // along Z. It is then moved so its Z axis becomes dz at point.
            OCBRepPrimAPI_MakeBox makeBox = new OCBRepPrimAPI_MakeBox(
                new OCgp_Pnt(-boxSize / 2.0, -boxSize / 2.0, -offset),
                new OCgp_Pnt(boxSize / 2.0, boxSize / 2.0, boxSize - offset));

            return OCUtils.TransformShape(makeBox.Shape(),
                 OCgp.Origin(), point, OCgp.DZ(), dz, OCgp.DY(), dy);
        }

        private static OCTopoDS_Shape GetCuttingBoxWithPosAid(double boxSize, OCgp_Pnt point,
                                                     OCgp_Dir dz, OCgp_Dir dy, double offset, 
                                                     double radius, bool female, PositionHelperMitterShape shapeType)
        {
            // The aid sits on the box's -Y face, which is half a box size from the center, after
            // it has been turned to run along Y.
            OCgp_Pnt helperSurfaceOffsetToBox = new OCgp_Pnt(0.0, 0.5 * boxSize, 0.0);
            OCgp_Pnt pnt1 = new OCgp_Pnt(-0.5 * boxSize, -0.5 * boxSize, -offset);
            OCgp_Pnt pnt2 = new OCgp_Pnt(0.5 * boxSize, 0.5 * boxSize, boxSize - offset);
            OCBRepPrimAPI_MakeBox makeBox = new OCBRepPrimAPI_MakeBox(pnt1, pnt2);
            OCTopoDS_Shape result = makeBox.Shape();

            double r = radius;
            double offset2 = offset;

            // A zero offset is replaced by 0.07 as a clearance. A female aid gets r larger and a
            // male aid gets r smaller, so the two parts fit with a gap. For example, r 3.0 gives
            // 3.07 and 2.93.
            if(OCUtils.IsZero(offset2))
            {
                offset2 = 0.07;
            }
            if (female)
                r = r + offset2;
            else
                r = r - offset2;


            OCTopoDS_Shape OCutter;
            if (shapeType == PositionHelperMitterShape.CircleShape)
            {
                OCBRepPrimAPI_MakeCylinder cylinder = new OCBRepPrimAPI_MakeCylinder(r, boxSize);
                OCutter = cylinder.Shape();
            }
            else if (shapeType == PositionHelperMitterShape.RectangularShape)
            {
                OCBRepPrimAPI_MakeBox box = new OCBRepPrimAPI_MakeBox(2.0 * r, 2.0 * r, boxSize);
                OCutter = box.Shape();
                
                // Centers the square on the Z axis.
                OCutter = OCUtils.TranslateShape(OCutter, new OCgp_Vec(-r, -r, 0), false);
            }
            else
            {
                OCBRepPrimAPI_MakeBox box = new OCBRepPrimAPI_MakeBox(2.0 * r, 2.0 * r, boxSize);
                OCutter = box.Shape();

                OCutter = OCUtils.TranslateShape(OCutter, new OCgp_Vec(-r, -r, 0), false);
                OCgp_Trsf rotate = new OCgp_Trsf();
                // Turning the centered square by 45 degrees gives the diamond used for Triangular.
                rotate.SetRotation(new OCgp_Ax1(OCgp.Origin(), OCgp.DZ()), Math.PI / 4);
                OCutter = OCUtils.TransformShape(OCutter, rotate);
            }

            OCgp_Trsf trsf = new OCgp_Trsf();
            // Turns the cutter from lying along Z to lying along -Y, so it crosses the helper
            // face.
            trsf.SetRotation(new OCgp_Ax1(OCgp.Origin(), OCgp.DX()), Math.PI / 2);
            OCutter = OCUtils.TransformShape(OCutter, trsf);

            OCutter = OCUtils.TransformShape(OCutter, OCgp.Origin(), helperSurfaceOffsetToBox,
                OCgp.DZ(), OCgp.DZ(), OCgp.DY(), OCgp.DY());

            // A female aid adds a boss to the box, and a male aid cuts a pocket. Because the box
            // is later subtracted from the tube, the result on the tube is the reverse of this.
            if (female)
            {

                OCBRepAlgoAPI_Fuse fuse = new OCBRepAlgoAPI_Fuse(result, OCutter);
                result = fuse.Shape();
            }
            else
                result = OCUtils.CutShape(result, OCutter);

            // Moves the finished box from the local frame into the miter frame.
            result = OCUtils.TransformShape(result, OCgp.Origin(), point, OCgp.DZ(), dz, OCgp.DY(), dy);

            return result;
        }

    } // class
} // namespace
