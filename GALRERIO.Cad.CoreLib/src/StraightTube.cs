/*
 * Models a straight tube as a 2D profile swept along a local frame (Axis3) for a given length,
 * with both end points derived from the frame origin plus direction times length. The
 * constructors, ReverseStartEnd, ChangePoint and ChangeProfileAndTransform all route through
 * SetTubeDefinition, which rewrites the definition and then invalidates the lazily built data
 * (infinite shells, neutral point, winding offset, base shape, hole list). Geometric queries such
 * as parameters, on-tube tests, sub-prisms and line intersections read the current end points.
 * Loading first checks for the legacy "tube.info" file and otherwise reads the version 2
 * "tube.info.2" dictionary that StoreToArchive writes.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Logger;
using GALRERIO.Cad.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using WindMill.Archive;
using WindMill.StructStorage;

namespace GALRERIO.Cad.CoreLib
{
    public class StraightTube : Tube
    {
        /// <summary>
        /// Cache of infinite shells: slot 0 holds the outer shell and slot 1 the inner.
        /// InvalidateCache sets it back to null so the next request rebuilds it.
        /// </summary>
        private OCTopoDS_Shape[] _shells;
        private TubeFixedPoint _fixedPoint;
        public bool ReverseIsChecked;
        /// <summary>
        /// Cached neutral point; null means it has not been computed since the last invalidation.
        /// </summary>
        OCgp_Pnt neutralPoint;

        public StraightTube()
        {
        }

        /// <summary>
        /// A value of -1 marks the winding offset as not yet computed: WindingOffsetToUpvector
        /// recalculates whenever the value is negative, and InvalidateCache resets it to -1.
        /// </summary>
        private double windingOffsetToUpvector = -1;

        public StraightTube(string id) : base(id)
        {
        }

        public StraightTube(OCgp_Dir up, MaterialProfile2D p, OCgp_Pnt p1, OCgp_Pnt p2) : this(
            up, p.Profile, p.MaterialDescription, p1, p2) {  }

        public StraightTube(OCgp_Dir up, Profile2D profile, MaterialDescription d, OCgp_Pnt p1, OCgp_Pnt p2) : base(profile, d)
        {
            OCgp_Dir p1p2 = OCUtils.GetDir(p1, p2);
            p1p2.IsNormal(up, OCUtils.ANG_TOLERANCE);
            // The main direction runs from p1 to p2 and the X direction is up crossed with it, so
            // for an up vector perpendicular to the tube the frame's Y direction comes out along
            // up. The length is the distance from p1 to p2.
            Axis3 = new OCgp_Ax3(p1, p1p2, up.Crossed(p1p2));
            SetTubeDefinition(Axis3, Profile, MaterialDescription, p1.Distance(p2));
            // The shape field takes the base shape only after the definition is set, so it
            // reflects the new axis and profile.
            this._shape = base.BaseShape;
        }

        public StraightTube(OCgp_Ax3 axis, MaterialProfile2D p, double length) : this(
            axis, p.Profile, p.MaterialDescription, length)
        {
        }

        public StraightTube(OCgp_Ax3 axis, Profile2D profile, MaterialDescription d, double length) : base(profile, d)
        {
            SetTubeDefinition(axis, Profile, MaterialDescription, length);
            _shape = base.BaseShape;
        }
        /// <summary>
        /// Builds a bare prism without creating a tube: from the axis origin to the point length
        /// further along its main direction, using the axis Y direction as the profile's up vector.
        /// </summary>
        public static OCTopoDS_Shape CretaeStraightTubeShape(OCgp_Ax3 axis, Profile2D profile, double length)
        {
            var p1 = axis.Location();
            var p2 = OCUtils.MovePoint(p1, axis.Direction(), length);
            return Profile2D.MakePrismFromProfile(profile, p1, p2, axis.YDirection());
        }
        public static OCTopoDS_Shape CretaeStraightTubeShape(OCgp_Ax3 axis, MaterialProfile2D p, double length)
        {
            return CretaeStraightTubeShape(axis, p.Profile, length);
        }
        public TubeFixedPoint FixedPoint { get => _fixedPoint; set => _fixedPoint = value; }
        /// <summary>
        /// End 0 returns Axis3 itself. Any other value gives a copy placed at Point(1) with Z
        /// reversed, so its main direction points back along the tube.
        /// </summary>
        public OCgp_Ax3 AxisAtEnd(int end) //End = 0 or 1
        {
            if (end == 0)
                return Axis3; //The original
            var newAxis = OCUtils.CopyAx3(Axis3);
            newAxis.SetLocation(Point(1));
            newAxis.ZReverse();
            return newAxis;
        }

        /// <summary>
        /// Reports success only when the reconstruction returns no exception.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public bool ReconstructTube()
        {
            return ReconstructTubeReturnException() == null;
        }

        /// <summary>
        /// Returns null on success and never rethrows. A false result from BuildAndApply becomes a
        /// new Exception, and a thrown exception is returned as the value.
        /// </summary>
        public Exception ReconstructTubeReturnException()
        {
            try
            {
                if (TubeReconstruction.TubeReconstructionAlgo.BuildAndApply(this))
                    return null;
                else
                    return new Exception("Error in recontructing tube");
            }
            catch (Exception exc)
            {
                return exc;
            }
        }

        /// <summary>
        /// l is an absolute distance from Point(0) along Dir, not a 0–1 parameter. For example, a
        /// start of (0,0,0), Dir +X and l = 50 give (50,0,0).
        /// </summary>
        public override OCgp_Pnt GetPointOnTube(double l)
        {
            var lValue = Point(0).XYZ().Added(Dir.XYZ().Multiplied(l));
            return new OCgp_Pnt(lValue);
        }

        /// <summary>
        /// The parameter u that IntersectLineLine finds on this tube's line is turned into a point.
        /// The method returns null when the two lines do not intersect.
        /// </summary>
        public OCgp_Pnt GetIntersectionPoint(StraightTube other)
        {
            var u = 0.0;
            var v = 0.0;
            if (OCUtils.IntersectLineLine(Point(0), Point(1), other.Point(0), other.Point(1), ref u, ref v))
                return GetPointOnTubeParam(u);
            return null;
        }

        /// <summary>
        /// Maps a 2D winding coordinate to a 3D surface point and normal through the surface
        /// calculator. The return value reports whether the mapping succeeded.
        /// </summary>
        public override bool GetSurfaceCoordinate(OCgp_Pnt2d wc, out OCgp_Pnt p, out OCgp_Dir normal)
        {
            return GetSurfaceCalculator().Get3D(wc, out p, out normal);
        }
        /// <summary>
        /// Inverse of GetSurfaceCoordinate: maps a point on the outer shell back to 2D winding
        /// coordinates.
        /// </summary>
        public override OCgp_Pnt2d GetWindingCoordinate(OCgp_Pnt pointOnOuterShell)
        {
            return GetSurfaceCalculator().To2D(pointOnOuterShell);
        }

        public OCTopoDS_Shape GetInfiniteShell(OCTopoDS_Wire wire, double l1, double l2)
        {
            // Moves the wire from the global frame (origin, Z, Y) into the tube frame (Point(0),
            // Dir, UpVector). The prism then runs from -l1 to Length + l2 along Dir, so it reaches
            // l1 before the start and l2 past the end.
            var tr = OCUtils.GetTransformation(OCgp.Origin(),
                Point(0), OCgp.DZ(), Dir, OCgp.DY(), UpVector);
            return OCUtils.MakePrism(OCUtils.TransformShape(wire, tr), Dir, -l1, Length + l2);
        }
        public virtual OCTopoDS_Shape GetInfiniteShell(bool outer, double l1, double l2)
        {
            OCTopoDS_Wire wire = Profile.OuterContour.Wire;
            // Falls back to the outer contour when the inner one is requested but the profile has
            // none.
            if (!outer && Profile.InnerContour != null)
                wire = Profile.InnerContour.Wire;
            return GetInfiniteShell(wire, l1, l2);
        }

        public virtual OCTopoDS_Shape GetInfiniteShell(bool outer, double l)
        {
            return GetInfiniteShell(outer, l, l);
        }

        /// <summary>
        /// Caches each side separately with 10000 of extension at both ends. For a 200-long tube
        /// the shell spans -10000 to 10200 along Dir until InvalidateCache clears it.
        /// </summary>
        public override OCTopoDS_Shape GetInfiniteShell(bool outer)
        {
            if (_shells == null)
                _shells = new OCTopoDS_Shape[2];
            var i = outer ? 0 : 1;
            if (_shells[i] != null)
                return _shells[i];
            _shells[i] = GetInfiniteShell(outer, 10000.0);
            return _shells[i];
        }

        public virtual void ReverseStartEnd()
        {
            // The new frame starts at the old end, with direction and normal both reversed. The
            // length is kept because it is measured between the same two points.
            var newAxis = new OCgp_Ax3(Point(1), Dir.Reversed(), Normal.Reversed());
            var l = Point(0).Distance(Point(1));
            SetTubeDefinition(newAxis, Profile, MaterialDescription, l);
            LocationModifiedDate = DateTime.Now;
            RaiseChanged("TubeLocationChanged");
            RaiseChanged("TubeInterActiveObjectsChanged");
            // Hole data tied to the old orientation is dropped.
            TubeHoles = null;
        }


        /// <summary>
        /// Plane through the midpoint with the tube direction as its normal, which cuts the tube
        /// crosswise halfway along.
        /// </summary>
        public OCgp_Pln MidPlane
        {
            get { return new OCgp_Pln(MidPoint, Dir); }
        }

        public OCgp_Pnt MidPoint
        {
            get { return OCUtils.MidPoint(Point(0), Point(1)); }
        }

        //Move the endpoint en recalculate the tube location
        public virtual void ChangePoint(OCgp_Pnt p, int end)
        {
            // Keeps the unmoved end fixed. It takes the frame at that end and turns it onto the
            // new direction with a single rotation about the cross product, so the profile
            // orientation is carried along rather than rebuilt from scratch.
            OCgp_Pnt pNew, pOld;
            OCgp_Ax3 axisNew;
            if (end == 0)
            {
                // Moving the start: the frame at end 1 points back toward the start. It is turned
                // toward p, moved onto p and Z-reversed so it points at the old end again. For
                // example, with ends (0,0,0)-(100,0,0) and p = (0,50,0), the new length is about
                // 111.8.
                pNew = p;
                pOld = Point(1);
                axisNew = AxisAtEnd(1);

                var axisDir = axisNew.Direction();
                var pDir = OCUtils.GetDir(pOld, pNew);
                if (!axisDir.IsEqual(pDir, OCUtils.ANG_TOLERANCE))
                {
                    var angle = axisDir.Angle(pDir);
                    OCgp_Dir crossDir;
                    // Opposite directions count as parallel but not equal, and their cross product
                    // is degenerate. In that case GetNormal supplies a perpendicular axis for the
                    // half-turn.
                    if (axisDir.IsParallel(pDir, OCUtils.ANG_TOLERANCE))
                        crossDir = OCUtils.GetNormal(axisDir);
                    else
                        crossDir = axisDir.Crossed(pDir);
                    var orgAx1 = new OCgp_Ax1(axisNew.Location(), crossDir);
                    axisNew = axisNew.Rotated(orgAx1, angle);
                }

                axisNew.SetLocation(pNew);
                axisNew.ZReverse();
            }
            else
            {
                // Any end other than 0 moves the end point. Here pNew holds the fixed start and
                // pOld the new point, and the start frame is rotated toward pOld while staying at
                // Point(0).
                pNew = Point(0);
                pOld = p;
                axisNew = AxisAtEnd(0);

                var axisDir = axisNew.Direction();
                var pDir = OCUtils.GetDir(pNew, pOld);
                if (!axisDir.IsEqual(pDir, OCUtils.ANG_TOLERANCE))
                {
                    var angle = axisDir.Angle(pDir);
                    OCgp_Dir crossDir;
                    if (axisDir.IsParallel(pDir, OCUtils.ANG_TOLERANCE))
                        crossDir = OCUtils.GetNormal(axisDir);
                    else
                        crossDir = axisDir.Crossed(pDir);
                    var orgAx1 = new OCgp_Ax1(axisNew.Location(), crossDir);
                    axisNew = axisNew.Rotated(orgAx1, angle);
                }
            }
            // Only the distance between pNew and pOld matters here, so the swapped roles in the
            // else branch do not change the length.
            SetTubeDefinition(axisNew, Profile, MaterialDescription, pNew.Distance(pOld));
            LocationModifiedDate = DateTime.Now;
            RaiseChanged("TubeLocationChanged");
            RaiseChanged("TubeInterActiveObjectsChanged");
        }

        public override void ChangeProfileAndTransform(MaterialProfile2D matProfile)
        {
            // The profile and material are replaced only when a current Profile exists. Otherwise
            // the null profile and the current material are kept. Axis and length are preserved
            // either way.
            Profile2D profile = Profile;
            MaterialDescription d = MaterialDescription;
            if (profile != null)
            {
                profile = matProfile.Profile;
                d = matProfile.MaterialDescription;
            }
            SetTubeDefinition(Axis3, profile, d, Length);
            ProfileModifiedDate = DateTime.Now;
            RaiseChanged("TubeInterActiveObjectsChanged");
            RaiseChanged("TubeProfileChanged");
        }

        public override OCTopoDS_Shape CreateSolidSubShape(double param1, double param2, bool outer, double offset)
        {
            // Converts both parameters to points on the tube, then extrudes a solid between them.
            // The outer flag and offset are passed through to the prism builder.
            var pStart = GetPointOnTubeParam(param1);
            var pEnd = GetPointOnTubeParam(param2);
            return Profile2D.MakeSolidPrismFromProfile(Profile, pStart, pEnd, UpVector, outer, offset);
        }

        public override OCTopoDS_Shape CreateSubShape(double param1, double param2)
        {
            // Like CreateSolidSubShape but builds the plain profile prism between the two
            // parameter points.
            var pStart = GetPointOnTubeParam(param1);
            var pEnd = GetPointOnTubeParam(param2);
            return Profile2D.MakePrismFromProfile(Profile, pStart, pEnd, UpVector);
        }

        /// <summary>
        /// Keeps only edges whose curve is a straight line parallel to d in either sense and
        /// passing through p. Edges with any other curve type are skipped.
        /// </summary>
        public List<OCTopoDS_Edge> FindEdgesOnWeldingLine(IEnumerable<OCTopoDS_Edge> edges, OCgp_Pnt p, OCgp_Dir d)
        {
            var list = new List<OCTopoDS_Edge>();

            foreach (var edge in edges)
            {
                if ((OCUtils.GetCurveFromEdge(edge) is OCGeom_Line gLine))
                {
                    var lin = gLine.Lin();
                    if (lin.Direction().IsParallel(d, OCUtils.ANG_TOLERANCE) &&
                        lin.Distance(p).IsZero())
                        list.Add(edge);
                }
            }
            return list;
        }

        public bool NearTube(OCgp_Pnt p, double distanceCriteria)
        {
            // First checks the perpendicular distance to the axis line. Only then is the foot
            // point's parameter tested with the same tolerance.
            var v = OCUtils.ProjectPointOnLine(p, Line);
            if (p.Distance(v) > distanceCriteria)
                return false;            
            return IsOnTube(GetParam(v), distanceCriteria);
        }

        public bool IsOnTube(OCgp_Pnt p)
        {
            // True only when p lies on the axis line and its parameter is in [0,1]. EqualValue
            // lets values within tolerance of 0 or 1 count, so end points just outside still pass.
            if (!IsOnTubeLine(p))
                return false;
            var u = GetParam(p);
            if (OCUtils.EqualValue(u, 0))
                return true;
            if (OCUtils.EqualValue(u, 1))
                return true;
            return (u > 0 && u < 1);
        }

        public bool IsOnTubeLine(OCgp_Pnt p)
        {
            // A point is on the line when it coincides with its own projection.
            var v = OCUtils.ProjectPointOnLine(p, Line);
            if (p.EqualPoint(v))
                return true;
            return false;
        }

        public override double GetParam(OCgp_Pnt p)
        {
            // Signed distance from the start plane divided by Length: 0 at the start, 1 at the
            // end, negative before the start. For Length 200, a point 250 along gives 1.25.
            var pln = new OCgp_Pln(Point(0), Dir);
            return OCUtils.SignedDistance(p, pln) / Length;
        }

        public OCGeom_Line Line
        {
            // A new line object is created on every access.
            get { return new OCGeom_Line(new OCgp_Lin(Point(0), Dir)); }
        }

        #region for imcompatible code, point number 2 should be cautious
        
        /// <summary>
        /// Always invalidates the caches after a definition change. SetTubeDef alone skips that
        /// step and leaves cached data and dates untouched.
        /// </summary>
        protected virtual void SetTubeDefinition(OCgp_Ax3 axis, Profile2D profile, MaterialDescription d, double length)
        {
            SetTubeDef(axis, profile, d, length);
            InvalidateCache();
        }
        /// <summary>
        /// EndPoints are always rebuilt from axis and length, as new point objects. _profileId
        /// changes only when a material is given, and the fitting box and extremes are cleared.
        /// </summary>
        protected virtual void SetTubeDef(OCgp_Ax3 axis, Profile2D profile, MaterialDescription d, double length)
        {
            Profile = profile;
            MaterialDescription = d;
            if (MaterialDescription != null)
                _profileId = MaterialDescription.Id;
            Axis3 = axis;
            var p1 = Axis3.Location();
            var p2 = OCUtils.MovePoint(p1, Axis3.Direction(), length);
            EndPoints = new OCgp_Pnt[2] { new OCgp_Pnt(p1.XYZ()), new OCgp_Pnt(p2.XYZ()) };

            _fittingBox = null;
            _tubeExtreme = null;
        }
        public OCTopoDS_Shape CreateShape(Profile2D profile)
        {
            // A null profile gives a null shape instead of a prism.
            if(profile ==null)
                return null;
            return Profile2D.MakePrismFromProfile(profile, EndPoints[0], EndPoints[1], UpVector);
        }
        #endregion
        public override OCTopoDS_Shape CreateBaseShape()
        {
            return CreateShape(Profile);
        }

        /// <summary>
        /// Computed on first read from the outer contour, start point, UpVector and
        /// TransFormationXY. The same calculation also fills the winding offset.
        /// </summary>
        public OCgp_Pnt NeutralPoint {
            get {
                if (neutralPoint == null)
                {
                    CalCulateNeutralPoint();
                }
                return neutralPoint;
            }            
        }

        private void CalCulateNeutralPoint()
        {
            var startPoint = Point(0);
            var data = new NeutralLineOfTubeData(Profile.OuterContour, startPoint, UpVector, TransFormationXY);
            neutralPoint = data.NeutralPoint;
            windingOffsetToUpvector = data.PeriodOffset;
        }

        /// <summary>
        /// Shares CalCulateNeutralPoint with NeutralPoint, so reading either one fills both caches.
        /// </summary>
        public double WindingOffsetToUpvector {
            get {
                if (windingOffsetToUpvector < 0)
                {
                    CalCulateNeutralPoint();
                }
                return windingOffsetToUpvector;
            }                
        }

        /// <summary>
        /// Resets every lazily built value. The shape dates go to MinValue so the shapes count as
        /// out of date, and base caches and the hole list are cleared as well.
        /// </summary>
        protected override void InvalidateCache()
        {
            _baseShape = null;
            windingOffsetToUpvector = -1;
            neutralPoint = null;
            _finalShapeDate = DateTime.MinValue;
            _baseShapeDate = DateTime.MinValue;
            _shells = null;
            base.InvalidateCache();
            TubeHoles = null;
        }

        /// <summary>
        /// Reads the legacy format in a fixed order: schema number, material id, start point, end
        /// point, then the up vector for schema 2 only. Reads must stay in the writer's order.
        /// </summary>
        private void LoadFromArchive_Schema2(IFolder folder)
        {
            var file = folder.OpenFile("tube.info", FILEMODE.RETRIEVE);
            int schema = 1;
            file.LoadFromArchive(out schema);
            string materialID;
            file.LoadFromArchive(out materialID);
            // If the material id is not found, the current Profile and MaterialDescription are
            // kept.
            var profile = Project.GetProfileByMaterialID(materialID);
            if (profile != null)
            {
                Profile = profile.Profile;
                MaterialDescription = profile.MaterialDescription;
            }
            OCgp_Pnt p1 = new OCgp_Pnt(OCSerialize.LoadPointFromArchive(file));
            OCgp_Pnt p2 = new OCgp_Pnt(OCSerialize.LoadPointFromArchive(file));
            var d = OCUtils.GetDir(p1, p2);
            var l = p1.Distance(p2);
            EndPoints = new OCgp_Pnt[2] { p1, p2 };
            OCgp_Dir up;
            OCgp_Ax3 axis;
            // Schema 2 uses d crossed with the stored up vector as the X direction. Other schemas
            // give only the main direction and let the frame choose its own X direction.
            if (schema == 2)
            {
                up = new OCgp_Dir(OCSerialize.LoadPointFromArchive(file));
                var n = d.Crossed(up);
                axis = new OCgp_Ax3(p1, d, n);
            }
            else
            {
                up = OCUtils.GetNormal(p1, p2);
                var v = d.Crossed(up);
                axis = new OCgp_Ax3(p1, d);
            }

            // The file is closed before SetTubeDefinition rebuilds the definition and clears
            // caches.
            file.Close();
            SetTubeDefinition(axis, Profile, MaterialDescription, l);
        }

        public override void LoadFromArchive(IFolder folder, ShapeSet shapeSet)
        {
            // When the legacy file exists, the tube.info.2 dictionary and the base loader are not
            // read at all.
            if (LoadOldStyle(folder))
            {
                return;
            }
            base.LoadFromArchive(folder, shapeSet);
            var dd = folder.LoadDataDictionary("tube.info.2");
            if (dd.Contains("ReverseIsChecked"))
                ReverseIsChecked = dd.GetBoolean("ReverseIsChecked");
            LoadTubeAmound(dd);
            LoadProfile(dd);

            double l;
            OCgp_Ax3 ax3;
            LoadGeometry(dd, out l, out ax3);
            LoadShapes(dd, shapeSet);
            // SetTubeDef is used instead of SetTubeDefinition, so the loaded shape and
            // modification dates are not reset by cache invalidation.
            SetTubeDef(ax3, Profile, MaterialDescription, l);
        }

        private void LoadShapes(DataDictionary dd, ShapeSet shapeSet)
        {
            // A missing _locationModifiedDate falls back to the _geometryModifiedDate key. A
            // missing profile date becomes MinValue.
            _finalShapeDate = dd.GetDateTime("_finalShapeDate");
            if (dd.Contains("_locationModifiedDate"))
                _locationModifiedDate = dd.GetDateTime("_locationModifiedDate");
            else
                _locationModifiedDate = dd.GetDateTime("_geometryModifiedDate");

            if (dd.Contains("_profileModifiedDate"))
                _profileModifiedDate = dd.GetDateTime("_profileModifiedDate");
            else
                _profileModifiedDate = DateTime.MinValue;
        }

        private void LoadGeometry(DataDictionary dd, out double length, out OCgp_Ax3 ax3)
        {
            length = double.NaN;
            OCgp_Pnt p1 = null;
            OCgp_Pnt p2 = null;
            ax3 = null;
            // Major version 1 stores end points and an up vector and rebuilds the frame as the
            // point constructor does. Version 2 stores Axis3 and Length and derives the points.
            // Any other version leaves a NaN length and null axis and points.
            if (dd.Version.Major == 1)
            {
                p1 = new OCgp_Pnt(OCSerialize.GetPointFromDataDicTionary(dd, "Point(0)")); ;
                p2 = new OCgp_Pnt(OCSerialize.GetPointFromDataDicTionary(dd, "Point(1)"));
                OCgp_Dir up = new OCgp_Dir(OCSerialize.GetPointFromDataDicTionary(dd, "UpVector"));
                var p1p2 = OCUtils.GetDir(p1, p2);
                ax3 = new OCgp_Ax3(p1, p1p2, up.Crossed(p1p2));
                length = p1.Distance(p2);
            }
            else if (dd.Version.Major == 2)
            {
                ax3 = OCSerialize.GetAx3FromDataDicTionary(dd, "Axis3");
                length = dd.GetDouble("Length");
                p1 = ax3.Location();
                p2 = OCUtils.MovePoint(p1, ax3.Direction(), length);
            }
            EndPoints = new OCgp_Pnt[2] { p1, p2 };
        }

        private void LoadProfile(DataDictionary dd)
        {
            // The id is always read, but a lookup happens only when no profile is set yet and a
            // Project exists. The found material description is cloned.
            _profileId = dd.GetString("matid");
            if (Profile != null)
                return;
            MaterialProfile2D m = null;
            if (m == null && Project != null)
            {
                m = Project.GetProfileByMaterialID(_profileId);
            }
            if (m != null)
            {
                Profile = m.Profile;
                MaterialDescription = m.MaterialDescription.Clone();
            }
        }

        private void LoadTubeAmound(DataDictionary dd)
        {
            // Missing counts default to 1.
            if (dd.Contains("TubeAmount"))
                TubeAmount = dd.GetInt16("TubeAmount");
            else
                TubeAmount = 1;
        }

        private bool LoadOldStyle(IFolder folder)
        {
            if (folder.FileExist("tube.info"))
            {
                LoadFromArchive_Schema2(folder);
                return true;
            }
            return false;
        }

        public override void StoreToArchive(IFolder folder, StorageOptions options, ShapeSet shapeSet)
        {
            base.StoreToArchive(folder, options, shapeSet);
            // Version 2.0.0 matches the major-2 branch of LoadGeometry. End points are not stored
            // because loading rebuilds them from Axis3 and Length.
            DataDictionary dd = new DataDictionary(new Version(2, 0, 0));
            StoreTubeInfo(dd, options);
            folder.StoreDataDictionary("tube.info.2", dd);
        }

        private void StoreTubeInfo(DataDictionary dd, StorageOptions options)
        {
            dd.AddValue("TubeAmount", (short)TubeAmount);
            dd.AddValue("matid", _profileId);
            dd.AddValue("_finalShapeDate", _finalShapeDate);
            dd.AddValue("_locationModifiedDate", LocationModifiedDate);
            dd.AddValue("_profileModifiedDate", ProfileModifiedDate);
            dd.AddValue("Length", Length);
            dd.AddValue("ReverseIsChecked", ReverseIsChecked);
            OCSerialize.AddAx3ToDataDicTionary(dd, "Axis3", Axis3);
        }


        public override Tube Clone(bool keepId)
        {
            // Builds a fresh tube from the same frame, profile, material and length, detached from
            // any project. The id is kept or replaced by a new GUID.
            var tube = new StraightTube(Axis3, Profile, MaterialDescription, Length);
            tube.Project = null;
            tube._showDimension = _showDimension;
            if (keepId)
                tube.Id = Id;
            else
                tube.Id = Guid.NewGuid().ToString();
            return tube;
        }

        #region Annotation
        [GALRERIOCadBrouwsableAttribute]
        [GALRERIOCadCategoryAttribute("2) Info")]
        [GALRERIOCadDisplayNameAttribute("Lenght [mm]")]
        public double ReadOnlyLength => Math.Round(Length, 2);
        /// <summary>
        /// Measured between the current end points on every call rather than stored.
        /// </summary>
        public override double Length => Point(0).Distance(Point(1));
        #endregion
        #region intersection logic

        public bool CanBeSplittedBy(Tube splitterTube,
           out double u1, out double u2)  //u1 : 0 to 1 : spllitter to intersect with this
        {// For this , splitter must be StraightTube
            // Both outputs are zeroed first so they are defined on the early false returns.
            u1 = 0;
            u2 = 0;
            if (!(splitterTube is StraightTube))
                return false;
            if (!OCUtils.ProjectIntersectLineLine(Point(0), Point(1),
                  splitterTube.Point(0), splitterTube.Point(1), out u1, out u2))
                return false;
            // u1 must lie strictly between 0 and 1, so a crossing exactly at an end does not
            // count. u2 is returned but not tested.
            return (u1 > 0 && u1 < 1);
        }
       
        #endregion

        public static OCTopLoc_Location MakeWindingLocation(Tube tube)
        {
            var m = tube.Profile.OuterContour.IsClockWise();
            var tr = new OCgp_Trsf();
            // The frame sits at the surface point for winding coordinate (0,0), built from the
            // tube direction and normal. SetDisplacement maps that frame onto the global frame at
            // the origin.
            var x = tube.GetSurfaceCoordinate(new OCgp_Pnt2d(0, 0));

            var x3 = tube.Normal;
            var ax31 = OCUtils.CreateAx3(x.Point, tube.Dir, x3 );
            var ax32 = OCUtils.CreateAx3(new OCgp_Pnt(0, 0, 0), OCgp.DX(), OCgp.DY());
            tr.SetDisplacement(ax31, ax32);
            return new OCTopLoc_Location(tr);

        }
    }
    /// <summary>
    /// Immutable record pairing a 2D winding coordinate with its 3D surface point and normal.
    /// </summary>
    public class SurfaceCoordinatePair
    {
        public SurfaceCoordinatePair(OCgp_Pnt2d point2D, OCgp_Pnt point, OCgp_Dir normal)
        {
            Point2D = point2D;
            Point = point;
            Normal3D = normal;
        }
        public OCgp_Pnt2d Point2D { get; }
        public OCgp_Pnt Point { get; }
        public OCgp_Dir Normal3D { get; }
    }
}
