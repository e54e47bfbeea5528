/*
 * Models a bent plate as a tree of flat parts and bend parts that point to each other through
 * ParentBend and ParentPlaner. Each side keeps a list of linked parts, but only entries whose
 * parent field points back count as children. Transform folds a transformation into a node and
 * pushes it down to every child, so one call on the root moves the whole subtree. BendPair gathers
 * bend parts into two lists that are read back as one sequence.
 */
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class PlanerPart
    {
        public BendPart                 ParentBend;
        public FaceInfo                 FaceInfo;
        public OCTopoDS_Shape           OrginalShape;
        public List<BendPart>           Bends = new List<BendPart>();
        public OCgp_Ax1                 AxisNormalToPlane;

        public IEnumerable<BendPart> ChildBends()
        {
            // Only bends whose ParentPlaner is this part are children; without this filter
            // Transform could recurse back into the parent and loop.
            return Bends.Where(bendPart => bendPart.ParentPlaner == this);
        }

        private OCgp_Trsf _transformation;
        public OCgp_Trsf Transformation => _transformation;

        public PlanerPart(FaceInfo f)
        {
            _transformation = new OCgp_Trsf();
            FaceInfo = f;
            // Copies the face's mid axis, so later Transform calls change this copy and leave the
            // face's own axis alone.
            AxisNormalToPlane = new OCgp_Ax1(f.AxisAtMid.Location(),f.AxisAtMid.Direction());
        }

        public void Transform(OCgp_Trsf t)
        {
            // t is multiplied on the left, so it applies after the transformations already stored;
            // rotate then Transform(translate) stores translate after rotate.
            _transformation = t.Multiplied(_transformation);
            AxisNormalToPlane = AxisNormalToPlane.Transformed(t);
            FaceInfo = FaceInfo.TransFormed(t);
            foreach (var b in ChildBends())
            {
                b.Transform(t);
            }
        }
    }

    public class BendPart
    {
        public PlanerPart ParentPlaner;
        public FaceInfo FaceInfo;
        public OCTopoDS_Shape OrginalShape;
        public OCgp_Ax1 AxisOfRotation;
        public List<PlanerPart> Planers = new List<PlanerPart>();
        public WireMappings WireMap = new WireMappings();
        private OCgp_Trsf _transformation = new OCgp_Trsf();
        public double BendLength;
        public List<OCTopoDS_Wire> Wires2D;

        public BendPart(FaceInfo face)
        {
            FaceInfo = face;
            AxisOfRotation = FaceInfo.Cylindrical.Cylinder().Axis();
            OrginalShape = face.Face;
        }

        public double GetAngle()
        {
            // On a cylindrical face U is the angle around the axis in radians, so Umin 0 and Umax
            // 1.57 give about 90 degrees.
            return System.Math.Abs(FaceInfo.Umax - FaceInfo.Umin);
        }

        public OCgp_Trsf Transformation => _transformation;

        public void Transform(OCgp_Trsf t)
        {
            // Same order as PlanerPart.Transform: the new t goes on the left of the accumulated
            // transformation.
            _transformation = t.Multiplied(_transformation);
            AxisOfRotation = AxisOfRotation.Transformed(t);
            FaceInfo = FaceInfo.TransFormed(t);
            foreach (var b in ChildPlaners())
            {
                b.Transform(t);
            }
        }
        /// <summary>
        /// Arc length is angle times cylinder radius, e.g. 1.57 rad on radius 2 gives about 3.14.
        /// </summary>
        public double ArcLength => GetAngle()*FaceInfo.Cylindrical.Radius();

        public IEnumerable<PlanerPart> ChildPlaners()
        {
            return Planers.Where(planerPart => planerPart.ParentBend == this);
        }

        public OCgp_Dir TranslateDirection
        {
            get
            {
                // Needs ParentPlaner to be set.
                var axis = ParentPlaner.AxisNormalToPlane.Direction();
                var b = FaceInfo.PropsAtMid.Normal().Crossed(axis);
                // a × (n × a) is the part of the bend's mid normal that lies in the parent plane,
                // so this is that normal projected onto the plane.
                return axis.Crossed(b);
            }
        }

        public FaceInfo NewFaceOfBend;
    }
    public class BendPair
    {
        public List<BendPart> BendParts1;
        public List<BendPart> BendParts2;

        public BendPair()
        {
            BendParts1 = new List<BendPart>();
            BendParts2 = new List<BendPart>();
        }
        public IEnumerable<BendPart> BendParts()
        {
            // Yields BendParts1 then BendParts2 lazily, without copying either list.
            foreach (var b in BendParts1)
            {
                yield return b;
            }
            foreach (var b in BendParts2)
            {
                yield return b;
            }
        }
    }
}
