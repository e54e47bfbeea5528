/*
 * Models a tube bent along a circular arc about MidPoint, in the plane normal to UpVector, made by
 * revolving the tube's 2D profile face. Loading reads tube.info in the same order storing writes
 * it: version, material id, radius, angle, both end points, MidPoint, IntersecPoint and the up
 * direction, then rebuilds Axis3 and the solid through CreateBendShape. Length is the arc length
 * radius × angle, and GetParam, GetPointOnTube and CreateSubShape convert between 0..1 parameters,
 * arc lengths and rotation angles about the MidPoint axis. CreateBendShape must run only after the
 * end points, MidPoint, IntersecPoint and radius are set, since CreateTubeShape reads them.
 */
using System;
using System.Linq;
using BELTETRA.OCDotNet;
using WindMill.Archive;
using GALRERIO.Cad.CCUtils;
using System.IO;
using System.Drawing;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Represents a Bendtube.
    /// </summary>
    [Obsolete("This class is not in use anymore. all refs should be removed")]

    public class BendTube: Tube
    {
        /// <summary>
        /// Bend radius; with _angle in radians it gives Length = _radius × _angle.
        /// </summary>
        private double _radius;
        private double _angle;
        private OCGeom_Circle _circle;
        /// <summary>
        /// Centre of the arc; the revolve axis and every rotation in this class pass through it
        /// along UpVector.
        /// </summary>
        public OCgp_Pnt MidPoint { get; set; }
        /// <summary>
        /// Used to decide which way the start tangent points, and stored with the tube.
        /// </summary>
        public OCgp_Pnt IntersecPoint { get; set; }

        public double Radius
        {
            get { return _radius; }
            set { 
                _radius = value;
            }
        }

        public double Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }

        public StraightTube Tube1 { get; set; }
        public StraightTube Tube2 { get; set; }
        public BendTube():base(Guid.NewGuid().ToString()) { }
        public BendTube(string id) : base(id) { }

        /// <summary>
        /// Creates the tube from the archive.
        /// </summary>
        public override void LoadFromArchive(IFolder folder, ShapeSet shapeSet)
        {
            int version = 1;
            base.LoadFromArchive(folder, shapeSet);

            string matId = null;
            // Fields must be read in exactly the order StoreToArchive writes them.
            var file = folder.OpenFile("tube.info", FILEMODE.READ);

            file.LoadFromArchive(out version);
            file.LoadFromArchive(out matId);
            file.LoadFromArchive(out _radius);
            file.LoadFromArchive(out _angle);
            

            OCgp_Pnt p1 = new OCgp_Pnt(OCSerialize.LoadPointFromArchive(file));
            OCgp_Pnt p2 = new OCgp_Pnt(OCSerialize.LoadPointFromArchive(file));
            MidPoint = new OCgp_Pnt(OCSerialize.LoadPointFromArchive(file));
            IntersecPoint = new OCgp_Pnt(OCSerialize.LoadPointFromArchive(file));
            // StoreToArchive writes Axis3.YDirection into this slot, so it is read back as the up
            // direction.
            OCgp_Dir updir = new OCgp_Dir(OCSerialize.LoadPointFromArchive(file));


            file.Close();

            EndPoints = new OCgp_Pnt[] { p1, p2};
            OCgp_Dir xdir = new OCgp_Dir(p2.XYZ().Subtracted(p1.XYZ()));
            // For an Ax3 built as (point, main direction, X direction), the Y direction is main ×
            // X, which here is updir made perpendicular to the chord; storing Axis3.YDirection
            // therefore gives back the up direction.
            Axis3 = new OCgp_Ax3(p1, xdir, updir.Crossed(xdir));

            CreateBendShape(Profile, MaterialDescription);

        }

        /// <summary>
        /// Stores the tube in an archive folder
        /// </summary>
        public override void StoreToArchive(IFolder folder, StorageOptions options, ShapeSet shapeSet)
        {
            base.StoreToArchive(folder, options, shapeSet );

            // The profile is written only once per folder; an existing "Profile" entry is left as
            // it is.
            if(!folder.FileExist("Profile"))
            { 
                MemoryStream stream = new MemoryStream();
                var profile = new MaterialProfile2D(Profile, MaterialDescription);
                profile.StoreToStream(stream);
                folder.StoreRawData("Profile", stream.ToArray());
            }
           
            int version = 1;
            var file = folder.OpenFileForWriteCreate("tube.info");
            file.StoreToArchive(version);
            file.StoreToArchive(MaterialDescription.Id);
            file.StoreToArchive(_radius);
            file.StoreToArchive(_angle);
            OCSerialize.StorePointToArchive(file, Point(0).XYZ());
            OCSerialize.StorePointToArchive(file, Point(1).XYZ());
            OCSerialize.StorePointToArchive(file, MidPoint.XYZ());
            OCSerialize.StorePointToArchive(file, IntersecPoint.XYZ());
            OCSerialize.StorePointToArchive(file, Axis3.YDirection().XYZ());
            file.Close(true);

        }

        /// <summary>
        /// Turns the profile so it stands at p11 facing along the arc tangent with its Y axis along
        /// updir, then revolves it about the axis through MidPoint by angle radians.
        /// </summary>
        OCTopoDS_Shape CreateTubeShape(OCgp_Pnt p1, OCgp_Pnt p2, double angle)
        {
            OCgp_Pnt p11 = p1;
            OCgp_Pnt p22 = p2;
            OCgp_Pnt ip = MidPoint;
            OCgp_Pnt ipint = IntersecPoint;

            OCgp_Dir updir = UpVector;
            double rad = _radius;
            
            OCTopoDS_Shape profileFace = Profile.Face;

            // When the profile shape holds several faces, only the first one found is swept.
            OCTopExp_Explorer wexp = new OCTopExp_Explorer(profileFace, OCTopAbs_ShapeEnum.TopAbs_FACE,OCTopAbs_ShapeEnum.TopAbs_SHAPE);
            
            if(wexp.More())
            {
                profileFace = OCTopoDS.Face(wexp.Current());
            }

            // The profile faces along the arc tangent at p11, oriented like the tangent at the first end point.
            OCgp_Dir d1 = updir.Crossed(OCUtils.GetDir(ip, p11));
            // The sign is judged at Point(0): if the tangent there points away from the direction
            // running from IntersecPoint to the start point, the tangent is reversed. Sub-shapes
            // that start elsewhere therefore sweep the same way as the full bend.
            if (updir.Crossed(OCUtils.GetDir(ip, Point(0))).Dot(OCUtils.GetDir(ipint, Point(0))) < 0)
            {
                d1 = d1.Reversed();
            }
            OCgp_Dir d2 = OCUtils.GetDir(p22, ipint);

            // Pairs the origin, Z and Y with p11, d1 and updir, which fits a profile drawn in the
            // XY plane with Z as its normal.
            OCgp_Trsf trsf = OCUtils.GetTransformation(
                OCgp.Origin(),
                p11,
                OCgp.DZ(),
                d1,
                OCgp.DY(),
                updir);

            profileFace = OCUtils.TransformShape(profileFace, trsf);

            OCgp_Ax1 rotax = new OCgp_Ax1(ip, updir);

            OCBRepPrimAPI_MakeRevol maker = new OCBRepPrimAPI_MakeRevol(profileFace, rotax, angle, true);

            OCTopoDS_Shape bendShape = maker.Shape();
            var st = bendShape.ShapeType();
            return bendShape;
        }

        /// <summary>
        /// Stores the profile and material first, because CreateTubeShape reads Profile; base and
        /// current shape then refer to the same result.
        /// </summary>
        public void CreateBendShape(Profile2D profile, MaterialDescription d)
        {
            Profile = profile;
            MaterialDescription = d;
            OCgp_Circ cir = new OCgp_Circ(
                               new OCgp_Ax2(MidPoint, UpVector),
                                _radius);

            _circle = new OCGeom_Circle(cir);

            _baseShape = CreateTubeShape(Point(0), Point(1), _angle);

            _shape = _baseShape;
        }
      
        public override OCTopoDS_Shape GetInfiniteShell(bool outer)
        {
            return null;
        }

        public override void ChangeProfileAndTransform(MaterialProfile2D profile)
        {
       
            CreateBendShape(profile.Profile, profile.MaterialDescription);
            RaiseChanged("TubeInterActiveObjectsChanged");
        }

        /// <summary>
        /// Divides the unsigned angle at MidPoint between the start point and p by the full bend
        /// angle: with Angle = π/2 and p at 45°, the result is 0.5. The measured angle never goes
        /// past π.
        /// </summary>
        public override double GetParam(OCgp_Pnt p)
        {
            OCgp_Dir d = OCUtils.GetDir(Point(0), MidPoint);

            OCgp_Dir d2 = OCUtils.GetDir(p, MidPoint);
            double a = d.Angle(d2);

            return a / Angle;
        }

        public override OCgp_Pnt2d GetWindingCoordinate(OCgp_Pnt pointOnOuterShell)
        {
            return null;

        }

        /// <summary>
        /// Sweeps the angle between the two parameters, starting from param1's point: with Angle =
        /// π/2 and params 0.25 and 0.75, the sweep is π/4, starting a quarter of the arc length
        /// along.
        /// </summary>
        public override OCTopoDS_Shape CreateSubShape(double param1, double param2)
        {
            double angle1 = Angle * param1;
            double angle2 = Angle * param2;
            double angledif = Math.Abs(angle1 - angle2);
            OCgp_Pnt p1 = GetPointOnTube(param1 * Length);
            OCgp_Pnt p2 = GetPointOnTube(param2 * Length);
            return CreateTubeShape(p1, p2, angledif);

        }

        public override OCTopoDS_Shape CreateBaseShape()
        {
            return CreateTubeShape(Point(0), Point(1), Angle);
        }

        /// <summary>
        /// Copies the end points, MidPoint and IntersecPoint into new point objects, but shares
        /// Profile, MaterialDescription, Tube1 and Tube2. Radius and angle must be copied before
        /// CreateBendShape runs.
        /// </summary>
        public override Tube Clone(bool keepId)
        {
            BendTube tube = new BendTube();
            tube.Tube1 = Tube1;
            tube.Tube2 = Tube2;
            tube.EndPoints = new OCgp_Pnt[] { new OCgp_Pnt(this.Point(0).XYZ()), new OCgp_Pnt(this.Point(1).XYZ()) };
            tube.IntersecPoint = new OCgp_Pnt(this.IntersecPoint.XYZ());
            tube.MidPoint = new OCgp_Pnt(this.MidPoint.XYZ());
            tube.Profile = Profile;
            tube.MaterialDescription = MaterialDescription;
            tube._radius = this._radius;
            tube._angle = this._angle;
            tube.Axis3 = OCUtils.CopyAx3(Axis3);
            tube.CreateBendShape(Profile, MaterialDescription);
            if (keepId)
            {
                tube.Id = Id;
            }
            else
            {
                tube.Id = Guid.NewGuid().ToString();
            }
            return tube;

        }

        #region Architecture
        public override double Length { get { return _radius * _angle; } }
        /// <summary>
        /// l / Length × Angle reduces to l / radius: with a radius of 100, l = 50 rotates the start
        /// point by 0.5 rad. The % keeps the sign of l, so a negative l rotates the other way.
        /// </summary>
        public override OCgp_Pnt GetPointOnTube(double l)
        {
            double param = l / Length * Angle;
            param = param % (2 * Math.PI);
            OCgp_Pnt p = new OCgp_Pnt(Point(0).XYZ());
            p.Rotate(new OCgp_Ax1(MidPoint, UpVector), param);
            return p;
        }

        public override OCTopoDS_Shape CreateSolidSubShape(double param1, double param2, bool outer, double offset)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
