/*
 * Defines the nest reference for a placed plate part and the plate nesting that holds such refs on
 * a bin face. PlateCamNesting keeps the bin face, its size, a 2D origin and an origin type.
 * Changing the origin moves the face and all child refs together. ChangeSize rebuilds the face
 * from the new size and places it relative to the origin worked out for the origin type. Store and
 * load use one "PlateCamNesting" dictionary and keep the face as an index into the context's shape
 * set.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Plates;
using SOLSAREL.AppFrameWork;
using System;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;

namespace SOLSAREL.Models
{

    public class PlateCamItemNestRef : CamItemRef
    {
        public PlateCamItemNestRef() { }

        /// <summary>
        /// Uses a default-constructed transformation.
        /// </summary>
        public PlateCamItemNestRef(string refId) : base(refId, new OCgp_Trsf())
        {
        }

        public PlateCamItemNestRef(string refId, OCgp_Trsf transformation) : base(refId, transformation)
        {
        }

    }

    public class PlateCamNesting : CamNesting
    {
        public static class EventTypes
        {
            /// <summary>
            /// 板材的原点发生改变
            /// </summary>
            public static readonly string Origin = "Origin";
        }

        /// <summary>
        /// 底片的面
        /// </summary>
        public OCTopoDS_Face BinFace { get; private set; }
        public double DimX { get; private set; }
        public double DimY { get; private set; }

        /// <summary>
        /// 要切割的板材
        /// </summary>
        public IEnumerable<PlateCamItemNestRef> Plates => Children.Cast<PlateCamItemNestRef>();

        public PlateOriginType PlateOriginType { get; private set; }

        private OCgp_Pnt2d origin = new OCgp_Pnt2d();

        public PlateCamNesting()
        {
            Name = "Plat nesting Tube";
        }

        public PlateCamNesting(OCTopoDS_Face binFace, double dimX, double dimY, OCgp_Pnt2d org = null)
        {
            BinFace = binFace;
            DimX = dimX;
            DimY = dimY;
            // A new point is built from org. Without org the default origin is kept.
            if (org != null) origin = new OCgp_Pnt2d(org);
        }

        public PlateCamNesting(OCTopoDS_Face binFace, double dimX, double dimY, List<PlateCamItemNestRef> items) :
            this(binFace, dimX, dimY)
        {
            // Adds the children after the chained constructor. The origin stays at its default
            // here.
            this.AddChilds(items);
        }





        /// <summary>
        /// 板材的原点
        /// </summary>
        public OCgp_Pnt2d Origin
        {
            get => origin;
            set
            {
                // Does nothing and raises no event when the value equals the current origin.
                // Otherwise it moves through ChangeOrigin and raises the Origin change.
                if (!EqualOrigin(value))
                {
                    ChangeOrigin(new OCgp_Pnt2d(value));
                    RaiseChanged(EventTypes.Origin, false);
                }
            }
        }

        //返回厚底的实体
        /// <summary>
        /// get a shape with thickness
        /// </summary>
        public OCTopoDS_Shape GetThickShape()
        {
            // Returns the flat face when there is no PlateCamModel ancestor or the thickness is
            // zero. Otherwise it extrudes the face by (0, 0, -thickness).
            OCTopoDS_Shape shape = BinFace;
            PlateCamModel camModel = AncestorOfType<PlateCamModel>();
            if (camModel != null)
            {
                double thickness = camModel.Material.ThicknessMM;
                if (!thickness.IsZero())
                {
                    OCgp_Vec vec = new OCgp_Vec(0, 0, -thickness);
                    OCBRepPrimAPI_MakePrism makePrism = new OCBRepPrimAPI_MakePrism(BinFace, vec);
                    shape = makePrism.Shape();
                }
            }
            return shape;
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var itemContext = context as ItemSerializeContext;
            var dd = new DataDictionary();
            dd.AddValue("DimX", DimX);
            dd.AddValue("DimY", DimY);
            // The face is stored as the index ShapeSet.Add returns, so the context's shape set
            // must be saved and loaded with this archive.
            dd.AddValue("BinFace", itemContext.ShapeSet.Add(BinFace));
            dd.AddPoint2D("Origin", Origin);
            dd.AddValue("PlateOriginType", PlateOriginType.ToString());
            folder.StoreDataDictionary("PlateCamNesting", dd);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            ItemSerializeContext itemContext = context as ItemSerializeContext;
            var dd = folder.LoadDataDictionary("PlateCamNesting");
            DimX = dd.GetDouble("DimX");
            DimY = dd.GetDouble("DimY");
            BinFace = itemContext.ShapeSet[dd.GetInt32("BinFace")].AsFace();
            // Archives without these entries keep the default origin and origin type.
            if (dd.Contains("Origin.X"))
            {
                origin = dd.GetPoint2D("Origin");
            }
            if (dd.Contains("PlateOriginType"))
            {
                PlateOriginType = PlasmaSerialize.GetEnum<PlateOriginType>(dd, "PlateOriginType");
            }
        }


        /// <summary>
        /// 改变板材尺寸
        /// </summary>
        public void ChangeSize(double dimX, double dimY)
        {
            // Child refs are not moved here, unlike in ChangeOrigin.
            DimX = dimX;
            DimY = dimY;
            BinFace = PlateMaker.MakeBinFace(dimX, dimY);
            origin = PlateOriginTypeHelpers.GetLocation(PlateOriginType, origin, DimX, DimY);
            // The origin is worked out again for the new size. If it is not (0, 0), the new face
            // is moved by the vector from the origin to (0, 0). An origin of (200, 0) moves it by
            // (-200, 0).
            if (!EqualOrigin(OCgp.Origin2d()))
            {
                OCgp_Vec vec = Origin.VecTo(OCgp.Origin2d()).To3D();
                BinFace = BinFace.Translated(vec, false);
            }

        }

        /// <summary>
        /// 原点和指定点是否相等
        /// </summary>
        public bool EqualOrigin(OCgp_Pnt2d org)
        {
            return Origin.EqualPoint(org);
        }

        /// <summary>
        /// 改变板材的原点，在实体和其下的子吉安都将移动
        /// </summary>
        public void ChangeOrigin(OCgp_Pnt2d org)
        {
            if (!EqualOrigin(org))
            {
                // The vector runs from the new origin to the current one. Going from (0, 0) to
                // (50, 20) moves the face and each child by (-50, -20).
                OCgp_Vec vec = org.VecTo(origin).To3D();
                BinFace = BinFace.Translated(vec, false);
                foreach (CamItemRef item in Children)
                {
                    item.Move(vec);
                }
                origin = new OCgp_Pnt2d(org);
            }
        }


        public void ChangeOriginType(PlateOriginType type)
        {
            // The type is set first so that GetLocation uses it. This path raises no Origin event,
            // unlike the Origin setter.
            PlateOriginType = type;
            var orgPoint = PlateOriginTypeHelpers.GetLocation(PlateOriginType, origin, DimX, DimY);
            ChangeOrigin(orgPoint);
        }

        public bool EqualSize(double dimX, double dimY)
        {
            // Both sizes must match, within the tolerance EqualValue applies.
            return DimX.EqualValue(dimX) && DimY.EqualValue(dimY);
        }
    }
}
