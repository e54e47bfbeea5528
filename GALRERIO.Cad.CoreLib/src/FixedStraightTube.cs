/*
 * Models a straight tube whose solid is held as an explicit shape in _shape, and Shape, BaseShape
 * and MostCompleteShape all return that stored shape. Constructors lock profile changes, record
 * the starting shape as OriginalShape and, for tubes that are not user-defined, build tube holes.
 * Moving an end point or changing the profile produces a new solid and assigns it through the
 * Shape setter, which marks the tube modified, clears caches, rebuilds holes and raises a shape
 * change. Storage writes shape indexes into a shape set, and loading reads either that layout or
 * an older one that holds the serialized shapes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Import;
using WindMill.Archive;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Straight tube with fixed shape form.
    /// </summary>
    public class FixedStraightTube : StraightTube
    {
        /// <summary>
        /// Create initial profile.
        /// </summary>
        public FixedStraightTube(string id)
            : base(id)
        {
            // Starts with no shape and no original shape; LoadFixedShape later sets _shape from
            // the archive, or rebuilds it when no fixed-shape file exists.
            AllowChangeProfile = false;
            OriginalShape = null;
        }

        public FixedStraightTube(OCgp_Dir up, MaterialProfile2D p, OCgp_Pnt p1, OCgp_Pnt p2)
            : base(up, p, p1, p2)
        {
            AllowChangeProfile = false;

            // base.BaseShape calls the parent's implementation rather than the override here,
            // which would return _shape before it is set.
            _shape = base.BaseShape;
            OriginalShape = _shape;


            if (!IsUserDefined)
            {
                TubeHoles = GALRERIO.Cad.CoreLib.TubeHoles.CreateHoles(this);
            }


        }

        public FixedStraightTube(OCTopoDS_Shape shape, OCgp_Dir up, Profile2D profile, MaterialDescription d, OCgp_Pnt p1, OCgp_Pnt p2)
            : this(shape, up, profile, d, p1, p2, createTubeHoles:true)
        {
        }
        public FixedStraightTube(OCTopoDS_Shape shape, OCgp_Dir up, Profile2D profile, MaterialDescription d, OCgp_Pnt p1, OCgp_Pnt p2, int tubeamount)
            : this(shape, up, profile, d, p1, p2, createTubeHoles: true)
        {
            TubeAmount = tubeamount;
        }

        public FixedStraightTube(OCTopoDS_Shape shape, OCgp_Dir up, Profile2D profile, MaterialDescription d,OCgp_Pnt p1, OCgp_Pnt p2, bool createTubeHoles)
            : base(up, profile, d, p1, p2)
        {
            AllowChangeProfile = false;


            _shape = shape;
            OriginalShape = _shape;

            // Holes are created only after _shape is set, so the hole builder works on the final
            // solid.
            if (!IsUserDefined && createTubeHoles)
            {
                TubeHoles = GALRERIO.Cad.CoreLib.TubeHoles.CreateHoles(this);
            }
        }

        public OCTopoDS_Shape OriginalShape { get; set; }

        public override OCTopoDS_Shape Shape
        {
            get
            {
                return _shape;
            }
            set
            {
                // Assignment is ignored while _shape is still null, so the setter only replaces an
                // existing shape.
                if (_shape != null)
                {
                    _shape = value;
                    SetModified();
                    InvalidateCache();
                    // Holes are rebuilt after the cache is cleared and before the change event, so
                    // listeners see holes that match the new solid.
                    TubeHoles = GALRERIO.Cad.CoreLib.TubeHoles.CreateHoles(this);

                    RaiseChanged(ShapeItem.EventType.Shape);

                }
            }
        }

        public override OCTopoDS_Shape GetCuttingShape(double toleranceToCut)
        {
            return CreateSolidSubShape(-1, 2.0, true, toleranceToCut);
        }

        public override OCTopoDS_Shape BaseShape
        {
            get
            {
                return _shape;
            }
        }

        public override OCTopoDS_Shape MostCompleteShape
        {
            get
            {
                return _shape;
            }
        }

        #region persistance
        public override void LoadFromArchive(IFolder folder, ShapeSet shapeSet)
        {
            base.LoadFromArchive(folder, shapeSet);
            LoadFixedShape(folder, shapeSet);
        }

        public override void StoreToArchive(IFolder folder, StorageOptions options, ShapeSet shapeSet)
        {
            base.StoreToArchive(folder, options, shapeSet);
            StoreFixedShape(folder, shapeSet);
        }

        void StoreFixedShape(IFolder folder, ShapeSet shapeSet)
        {
            DataDictionary dd = new DataDictionary(new Version(1, 0, 0));
            // Both shapes go into the shared shape set, and only their indexes are stored in
            // FixedShape.info.
            dd.AddValue("Shape.Index", shapeSet.Add(Shape));
            dd.AddValue("OriginalShape.Index", shapeSet.Add(OriginalShape));

            StorePartners(dd, shapeSet);

            folder.StoreDataDictionary("FixedShape.info", dd);
        }

        void LoadFixedShape(IFolder folder, ShapeSet shapeSet)
        {
            if (folder.FileExist("FixedShape.info"))
            {
                DataDictionary dd = folder.LoadDataDictionary("FixedShape.info");
                // Without a shape set, the dictionary is read in the older layout that holds the
                // shapes themselves.
                if (shapeSet == null)
                {
                    LoadFixedShape_v1(dd);
                }
                else
                {
                    _shape = shapeSet[dd.GetInt32("Shape.Index")];
                    if (dd.Contains("OriginalShape.Index"))
                    {
                        // OriginalShape is optional in the stored data; when it is absent, the
                        // current value is kept.
                        OriginalShape = shapeSet[dd.GetInt32("OriginalShape.Index")];
                    }
                    LoadPartners(dd, shapeSet);

                }
            }
            else
            {
                // When there is no FixedShape.info, the solid is rebuilt from the tube's own data.
                _shape = CreateBaseShape();
            }
        }

        void LoadFixedShape_v1(DataDictionary dd)
        {
            if (dd.Contains("FixedShapeProfileInfo"))
            {
                ProfileInformation profileInformation = dd.GetValue("FixedShapeProfileInfo") as ProfileInformation;
                if (MaterialDescription != null && profileInformation != null)
                {
                    // The material description is cloned, given the stored profile geometry and
                    // turned into a new profile, which then replaces both Profile and
                    // MaterialDescription.
                    var matDescription = MaterialDescription.Clone();
                    DetectedProfileInfo.SetGeometryOfMatDescription(profileInformation, matDescription);
                    var matProfile = matDescription.CreateProfileFromMaterialDescription();
                    Profile = matProfile.Profile;
                    this.MaterialDescription = matDescription;
                }
            }

            if (dd.Contains("FixedShape"))
            {
                _shape = OCSerialize.GetShapeFromDataDicTionary(dd, "FixedShape");
            }
            // FinalShape is read only when no FixedShape entry produced a shape.
            if (_shape == null && dd.Contains("FinalShape"))
            {
                _shape = OCSerialize.GetShapeFromDataDicTionary(dd, "FinalShape");
            }
        }
        #endregion

        public override ShapeItem Copy()
        {
            return Clone(keepId: false);
        }

        public override Tube Clone(bool keepId)
        {
            // The six-argument constructor builds the clone's holes from the copied shape; the
            // remaining fields are copied afterwards, and the clone is detached from any project.
            FixedStraightTube t = new FixedStraightTube(Shape, UpVector, Profile, MaterialDescription, Point(0), Point(1)); 
            t.Project = null;
            t._showDimension = _showDimension;
            t.GroupId = GroupId;
            t.OriginalShape = OriginalShape;
            t.ImportFileName = ImportFileName;
            t.Name = Name;
            t.PartnerShapes.AddRange(PartnerShapes);
            if (keepId)
            {
                t.Id = Id;
            }
            else
            {
                // Copy passes keepId false, so a copy always gets a fresh GUID.
                t.Id = Guid.NewGuid().ToString();
            }

            return t;
        }

        public override void ChangePoint(OCgp_Pnt p, int end)
        {
            base.ChangePoint(p, end);
            // After the point moves, the parent's BaseShape replaces the stored solid through the
            // Shape setter, which rebuilds holes and raises the change.
            Shape = base.BaseShape;
        }

        #region AllowChangeProfile
        /// <summary>
        /// Set this flag to allow change profile of this tube.
        /// </summary>
        public bool AllowChangeProfile { get; set; }

        public override void ChangeProfileAndTransform(MaterialProfile2D profile)
        {
            base.ChangeProfileAndTransform(profile);
            // The profile change is followed by CreateBaseShape, and the result goes through the
            // Shape setter in the same way as a point change.
            Shape = CreateBaseShape();
        }

        #endregion

    }
}
