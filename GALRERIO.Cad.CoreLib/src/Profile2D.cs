using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// The cross section of a tube in the XY plane: one outer contour and the inner contours
    /// (holes) inside it.
    /// </summary>
    public class Profile2D
    {
        private readonly List<Contour2D> _innerContours = new List<Contour2D>();
        private OCTopoDS_Face _face;

        public string ID { get; set; } = Guid.NewGuid().ToString();
        public string Description { get; set; } = "";
        public ProfileInfo ProfileInfo { get; set; } = new ProfileInfo();

        public Contour2D OuterContour { get; private set; }

        /// <summary>
        /// The first inner contour, null when there is none.
        /// </summary>
        public Contour2D InnerContour => _innerContours.FirstOrDefault();

        public bool HasInnerContour => _innerContours.Count > 0;

        public void AddOuterContour(Contour2D outer)
        {
            OuterContour = outer;
            _face = null;
        }

        /// <summary>
        /// Adds a hole of the outer contour.
        /// </summary>
        public void AddInnerContour(Contour2D outer, Contour2D inner)
        {
            if (OuterContour == null)
            {
                OuterContour = outer;
            }
            _innerContours.Add(inner);
            _face = null;
        }

        /// <summary>
        /// The face of the outer contour with the inner contours as holes.
        /// </summary>
        public OCTopoDS_Face Face
        {
            get
            {
                if (_face == null)
                {
                    OCBRepBuilderAPI_MakeFace maker = new OCBRepBuilderAPI_MakeFace(OuterContour.Wire, true);
                    foreach (Contour2D inner in _innerContours)
                    {
                        // Contours are kept clockwise, so a hole goes in reversed.
                        maker.Add(TopoCast.AsWire(inner.Wire.Reversed()));
                    }
                    _face = maker.Face();
                }
                return _face;
            }
        }

        /// <summary>
        /// The face placed at p, its normal along dir and its Y axis along up.
        /// </summary>
        public OCTopoDS_Face GetFaceAt(OCgp_Pnt p, OCgp_Dir dir, OCgp_Dir up)
        {
            OCgp_Trsf t = OCUtils.GetTransformation(OCgp.Origin(), p, OCgp.DZ(), dir, OCgp.DY(), up);
            return TopoCast.AsFace(OCUtils.TransformShape(Face, t));
        }

        public OCTopoDS_Face GetFaceAt(OCgp_Ax2 ax2)
        {
            return GetFaceAt(ax2.Location(), ax2.Direction(), ax2.XDirection());
        }

        public OCgp_Pnt2d Min => OuterContour.Min;
        public OCgp_Pnt2d Max => OuterContour.Max;

        /// <summary>
        /// The larger of the outline's width and height.
        /// </summary>
        public double MaxProfileSize => Math.Max(Max.X() - Min.X(), Max.Y() - Min.Y());

        public int GetHash()
        {
            int hash = 17;
            hash = hash * 23 ^ OuterContour.Wire.GetHash();
            foreach (Contour2D inner in _innerContours)
            {
                hash = hash * 23 ^ inner.Wire.GetHash();
            }
            return hash;
        }

        /// <summary>
        /// A prism of the profile from p1 to p2, the profile's Y axis along up. An empty profile
        /// (no outer contour) gives no shape.
        /// </summary>
        public static OCTopoDS_Shape MakePrismFromProfile(Profile2D profile, OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Dir up)
        {
            if (profile.OuterContour == null)
                return null;
            OCgp_Dir dir = OCUtils.GetDir(p1, p2);
            return OCUtils.MakePrism(profile.GetFaceAt(p1, dir, up), dir, 0, p1.Distance(p2));
        }

        /// <summary>
        /// A prism without holes of the outer contour (or of the inner one, when there is one and
        /// outer is false), its outline offset by offset.
        /// </summary>
        public static OCTopoDS_Shape MakeSolidPrismFromProfile(Profile2D profile, OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Dir up, bool outer, double offset)
        {
            Contour2D contour = (outer || !profile.HasInnerContour) ? profile.OuterContour : profile.InnerContour;
            OCTopoDS_Wire wire = contour.Wire;
            if (offset != 0.0)
            {
                wire = OffsetMaker.GetOffsetWire2DWithApi(wire, offset, false);
            }
            OCgp_Dir dir = OCUtils.GetDir(p1, p2);
            OCgp_Trsf t = OCUtils.GetTransformation(OCgp.Origin(), p1, OCgp.DZ(), dir, OCgp.DY(), up);
            OCTopoDS_Face face = TopoCast.AsFace(OCUtils.TransformShape(new OCBRepBuilderAPI_MakeFace(wire, true).Face(), t));
            return OCUtils.MakePrism(face, dir, 0, p1.Distance(p2));
        }

        /// <summary>
        /// The closed wire with the largest bounds becomes the outer contour, the other closed
        /// wires its holes. Null when there is no closed wire.
        /// </summary>
        public static Profile2D ProfileFromWires(IEnumerable<OCTopoDS_Wire> wires)
        {
            if (wires == null)
            {
                return null;
            }
            List<Contour2D> contours = wires.Where(w => w.Closed()).Select(w => new Contour2D(w)).ToList();
            if (contours.Count == 0)
            {
                return null;
            }
            Contour2D outer = contours.OrderByDescending(c => (c.Max.X() - c.Min.X()) * (c.Max.Y() - c.Min.Y())).First();
            Profile2D profile = new Profile2D();
            profile.AddOuterContour(outer);
            foreach (Contour2D inner in contours.Where(c => c != outer))
            {
                profile.AddInnerContour(outer, inner);
            }
            profile.ProfileInfo.SizeX = profile.Max.X() - profile.Min.X();
            profile.ProfileInfo.SizeY = profile.Max.Y() - profile.Min.Y();
            return profile;
        }

        public void StoreToStream(Stream stream)
        {
            BinaryWriter w = new BinaryWriter(stream);
            w.Write(ID);
            w.Write(Description ?? "");
            MaterialDescription.WriteProfileInfo(w, ProfileInfo);
            w.Write(OuterContour != null);
            OuterContour?.StoreToStream(stream);
            w.Write(_innerContours.Count);
            foreach (Contour2D inner in _innerContours)
            {
                inner.StoreToStream(stream);
            }
        }

        public void LoadFromStream(Stream stream)
        {
            BinaryReader r = new BinaryReader(stream);
            ID = r.ReadString();
            Description = r.ReadString();
            ProfileInfo = MaterialDescription.ReadProfileInfo(r);
            OuterContour = null;
            if (r.ReadBoolean())
            {
                OuterContour = new Contour2D();
                OuterContour.LoadFomStream(stream);
            }
            _innerContours.Clear();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Contour2D inner = new Contour2D();
                inner.LoadFomStream(stream);
                _innerContours.Add(inner);
            }
            _face = null;
        }

        public byte[] ToByteArray()
        {
            MemoryStream ms = new MemoryStream();
            StoreToStream(ms);
            return ms.ToArray();
        }

        public static Profile2D FromByteArray(byte[] data)
        {
            Profile2D profile = new Profile2D();
            profile.LoadFromStream(new MemoryStream(data));
            return profile;
        }
    }
}
