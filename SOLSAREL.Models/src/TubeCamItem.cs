/*
 * Holds a tube as a CAM item: its tube data, shape, length and original FE tube as a child node,
 * plus a surface calculator and winding info derived from them. The constructor and
 * LoadFromArchive both find the straight or bent part among the children, rebuild the calculator
 * and then the winding info, and subscribe to contour changes so contour edits are raised as
 * changes of the item. The archive holds only Length, TubeData and a shape index;
 * SegmentationParameters is not stored, and loading uses a fixed deflection of 0.1 in place of its
 * Deflection.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using SOLSAREL.PlasmaTech;
using System;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class TubeCamItem : CamItem
    {
        private GALRERIO.Cad.CoreLib.ISurfaceCoordCalculator surfaceCalculator;
        public FETubeStraightPart StraightPart { get; private set; }
        public FEBendedTube BendedTube { get; private set; }
        public TubeWindingInfo WindingInfo { get; private set; }
        public SegmentationParameters SegmentationParameters { get; }

        protected override ISurfaceCoordCalculator GetSurfaceCalculator() => surfaceCalculator;

        public TubeCamItem() { }
        /// <summary>
        /// Order matters: the original tube must be a child before FirstOfType can find its part,
        /// the calculator needs those parts, and WindingInfo needs the calculator.
        /// </summary>
        public TubeCamItem(TubeData tubeData, OCTopoDS_Shape shape, FETubeBase orginalTube, SegmentationParameters segmentationParameters, System.Collections.Generic.IEnumerable<ContourItem> contours, double length): this()
        {
            TubeData = tubeData;
            SegmentationParameters = segmentationParameters;
            Shape = shape;
            Length = length;
            ConnectToContours();
            AddChild(orginalTube);
            StraightPart = FirstOfType<FETubeStraightPart>();
            BendedTube = FirstOfType<FEBendedTube>();
            surfaceCalculator = MakeCalculator();                           
            Contours.AddChilds(contours);
            var deflection = segmentationParameters.Deflection;
            WindingInfo = TubeWindingMaker.MakeWindingInfo(
                TubeData,
                deflection,
                SurfaceCalculator);
        }

        /// <summary>
        /// Bent tubes always count as uniform; otherwise the straight part decides, so one of the
        /// two must exist.
        /// </summary>
        public bool HasUniformProfile
        {
            get
            {
                return (BendedTube != null) || StraightPart.HasUniformProfile;
            }
        }

        /// <summary>
        /// A uniform profile is computed from TubeData alone; otherwise from the actual shape and
        /// TubeData.Axis2.
        /// </summary>
        public ISurfaceCoordCalculator MakeCalculator()
        {
            if (HasUniformProfile)
            {
                return TubeSurfaceCoordCalculator.Make(TubeData);
            }
            else
            {
                return NonUniformProfileSurfaceCalculator.Make(Shape, TubeData.Axis2);
            }
        }

        public TubeData TubeData { get; private set; }

        /// <summary>
        /// The bent tube's shape wins when both parts are present.
        /// </summary>
        public OCTopoDS_Shape BaseShape
        {
            get
            {
                if (BendedTube != null)
                {
                    return BendedTube.Shape;
                }
                return StraightPart.Shape;
            }
        }

        public double WindingLength()
        {
            return this.WindingInfo.TubeWindingLength;
        }

        public double Length { get; private set; }

        public double OuterWindingLength => TubeData.Period;

        public ProfileInfo ProfileInfo => TubeData.ProfileInfo;

        public Profile2D Profile => TubeData.Profile;

        public OCgp_Ax3 Axis3 => TubeData.Axis3;

        /// <summary>
        /// Read against the machine default on every call, so a changed limit changes the answer; a
        /// length equal to the limit is not too long.
        /// </summary>
        public bool IsTooLong
        {
            get
            {
                var maxTubeLength = MachineDefaultParams.Instance.MaxTubeLength;
                return Length > maxTubeLength;
            }
        }

        public bool IsBendTube => (BendedTube != null);
        
        /// <summary>
        /// Keeps the names of the child FE parts in step with the item's name.
        /// </summary>
        protected override void OnNameChanged()
        {
            base.OnNameChanged();
            if (BendedTube != null)
            {
                BendedTube.Name = this.Name;
            }
            if (StraightPart != null)
            {
                StraightPart.Name = this.Name;
            }
        }

        #region contours
        private void ConnectToContours()
        {            
            Contours.ChildChanged += Contours_ItemChanged;            
        }

        void DisConnectFromContours()
        {
            Contours.ChildChanged -= Contours_ItemChanged;            
        }
        
        void Contours_ItemChanged(ItemEventArgs e)
        {
            OnChanged(e, false);
        }
        #endregion

        /// <summary>
        /// The context must be an ItemSerializeContext, since its ShapeSet turns the stored index
        /// back into a shape.
        /// </summary>
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);            
            StraightPart = this.FirstOfType<FETubeStraightPart>();
            BendedTube = this.FirstOfType<FEBendedTube>();
            var ctx = context as ItemSerializeContext;

            var dict = folder.LoadDataDictionary("TubeCamItem.Params.1");
            Length = dict.GetDouble("Length");
            TubeData = dict.GetTubeData("TubeData");            
            Shape = ctx.ShapeSet[dict.GetInt32("Shape")];

            // Older archives without DesiredNumber keep the default value.
            if (dict.Contains("DesiredNumber"))
            {
                DesiredNumber = dict.GetInt32("DesiredNumber");
            }

            surfaceCalculator = MakeCalculator();            
            WindingInfo = TubeWindingMaker.MakeWindingInfo(
                TubeData,
                0.1,                
                SurfaceCalculator);
            // The event subscription is not part of the archive, so it is made again after
            // loading.
            ConnectToContours();
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var ctx = context as ItemSerializeContext;
            DataDictionary dict = new DataDictionary();
            dict.AddValue("Length", Length);
            dict.AddTubeData("TubeData", TubeData);
            // ShapeSet.Add returns the index stored here, which LoadFromArchive uses to look the
            // shape up.
            dict.AddValue("Shape", ctx.ShapeSet.Add(Shape));

            folder.StoreDataDictionary("TubeCamItem.Params.1", dict);
        }
    }
}
