/*
 * Keeps a shape item's contours, a desired count and an optional parent shape, and works out
 * contour geometry through a surface calculator. The constructor adds a ContoursItems child, and
 * loading points Contours at the first ContoursItems among the restored children. The selection
 * and query helpers walk Contours.Children and compare LayerID strings. ContourCalculator is built
 * on first use from SurfaceCalculator, which the base class does not supply. So ContourCalculator,
 * UpdateContours and UpdateContour throw unless a derived class overrides GetSurfaceCalculator.
 */
namespace SOLSAREL.Models
{
    using BELTETRA.OCDotNet;
    using SOLSAREL.AppFrameWork;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using WindMill.Archive;
    using GALRERIO.Cad.CoreLib;
    using GALRERIO.Cad.CCUtils;

    public class CamItem : ShapeItem
    {
        public static class EventTypes
        {
            public const string DesiredNumber = "DesiredNumber";
        }

        /// <summary>
        /// Cache filled on the first read of ContourCalculator. Nothing shown here clears it, so
        /// the surface calculator and segmentation parameters it captured stay in use for the
        /// item's lifetime.
        /// </summary>
        private ContourCalculator contourCalc;

        public OCTopoDS_Shape ParentShape { get; private set; }

        public ContoursItems Contours { get; private set; }

        public int DesiredNumber
        {
            get => desiredNumber;
            // LoadFromArchive writes the backing field directly and so bypasses this setter.
            set => SetAndRaiseIfChanged(value, ref desiredNumber);
        }
        /// <summary>
        /// Stays at 1 when the archive has no CamItem entry.
        /// </summary>
        int desiredNumber = 1;

        public CamItem()
        {
            // A new item gets its own contour container; after LoadFromArchive the reference is
            // replaced by the container that came from the archive.
            Contours = AddChild(new ContoursItems());
        }

        public void SetParentShape(OCTopoDS_Shape shape)
        {
            ParentShape = shape;
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            // ParentShape is archived as an index into the context's ShapeSet, so loading needs
            // the ItemSerializeContext whose shape set was filled while storing.
            ItemSerializeContext c = context as ItemSerializeContext;
            if (folder.FileExist(nameof(CamItem)))
            {
                DataDictionary d = folder.LoadDataDictionary(nameof(CamItem));
                // DesiredNumber is read unconditionally, while ParentShape is optional and checked
                // with Contains first.
                desiredNumber = d.GetInt32(nameof(DesiredNumber));
                {
                    if (d.Contains(nameof(ParentShape)))
                        ParentShape = c.ShapeSet[d.GetInt32(nameof(ParentShape))];
                }
            }

            // Runs after the base load has restored the children, so Contours refers to the loaded
            // container and not the one made in the constructor.
            Contours = FirstOfType<ContoursItems>();
        }


        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            ItemSerializeContext c = context as ItemSerializeContext;
            DataDictionary d = new DataDictionary();
            d.AddValue(nameof(DesiredNumber), desiredNumber);
            // A null ParentShape writes no key; otherwise the int returned by ShapeSet.Add is
            // stored and used again as the ShapeSet index on load.
            if (ParentShape != null)
                d.AddValue(nameof(ParentShape), c.ShapeSet.Add(ParentShape));

            folder.StoreDataDictionary(nameof(CamItem), d);
        }

        internal void UnselectAllContours()
        {
            foreach (ContourItem co in Contours.Children)
                co.Selected = false;
        }

        /// <summary>
        /// Only adds to the selection; contours already selected stay selected, so call
        /// UnselectAllContours first for an exclusive selection.
        /// </summary>
        internal void SelectContoursByLayerId(string iD)
        {
            foreach (ContourItem c in Contours.Children)
            {
                if (c.LayerID == iD)
                    c.Selected = true;
            }
        }

        internal IEnumerable<ContourItem> SelectedContours()
        {
            return Contours.Children.Where(c => c.Selected);
        }

        public IEnumerable<ContourItem> GetContoursByOperation(Operation operation)
        {
            // Matches only on layer id; every contour in the operation's layer is returned,
            // whatever its selection state.
            return Contours.Children.Where(contour => operation.LayerID == contour.LayerID);
        }

        public void ResetStartPoints()
        {
            foreach (ContourItem contour in Contours.Children)
            {
                contour.ResetStartPoint();
            }
        }

        public bool HasContoursInLayer(string layerId)
        {
            return Contours.Children.Any(c => c.LayerID == layerId);
        }
        public void InvertContourSelection()
        {
            foreach (ContourItem c in Contours.Children)
                c.Selected = !c.Selected;
        }

        public int GetSelectedContoursCount()
        {
            return Contours.Children.Where(c => c.Selected).Count();

        }

        internal bool HasSelectedContours()
        {
            // Stops at the first selected contour instead of counting all of them as
            // GetSelectedContoursCount does.
            return SelectedContours().FirstOrDefault() != null;
        }

        public ISurfaceCoordCalculator SurfaceCalculator => GetSurfaceCalculator();

        protected virtual ISurfaceCoordCalculator GetSurfaceCalculator()
        {
            // Base behaviour: reading SurfaceCalculator, and therefore ContourCalculator, fails on
            // any type that does not override this.
            throw new Exception("Must be implemented by derived class");
        }

        public ContourCalculator ContourCalculator
        {
            get
            {
                if (contourCalc == null)
                {
                    SegmentationParameters segmentationParams = CalclationParameters.Default.MakeSegmentParam();
                    contourCalc = new ContourCalculator(SurfaceCalculator, segmentationParams);
                }
                return contourCalc;
            }
        }

        public void UpdateContours(Layers layers = null, Operations operations = null)
        {
            ContourCalculator.UpdateContours(Contours.Children, layers, operations);
        }

        /// <summary>
        /// The item's Shape is replaced by a transformed copy and the contours are transformed with
        /// it; ParentShape is left as it is.
        /// </summary>
        public void Transform(OCgp_Trsf transForm)
        {
            if (Shape != null)
                Shape = Shape.Transformed(transForm);
            Contours.Transform(transForm);

        }

        public void UpdateContour(ContourItem contour, ContourParameters contParams, Layers layers, Operations operations)
        {
            ContourCalculator.UpdateContour(contour, contParams, layers, operations);
        }
    }





}
