/*
 * Represents a sheet cutting job whose two child containers hold the plate parts and their
 * nestings. These are exposed to the base class through CamItems and Nestings. Both constructors
 * create the containers as new children. Loading instead looks them up among the restored
 * children, makes the first plate active and refreshes contours.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using log4net;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class PlateCamModel : CamModelBase
    {
        public PlateCamItems Plates { get; private set; }
        public PlateCamNestings PlateNestings { get; private set; }

        public PlateCamModel(JD2Material material) : base(material)
        {
            this.Name = "Sheet Cam Job";
            InitChildren();
        }

        public PlateCamModel() : base()
        {
            this.Name = "Sheet Cam Job";
            InitChildren();
        }

        /// <summary>
        /// Plates is added before the nestings. LoadFromArchive does not call this method; it finds
        /// both containers by type among the restored children.
        /// </summary>
        private void InitChildren()
        {
            Plates = AddChild(new PlateCamItems());
            PlateNestings = AddChild(new PlateCamNestings());
        }

        public PlateCamItem ActivePlate
        {
            get => ActiveItem as PlateCamItem;
            set { ActiveItem = value; }
        }

        public override NestingCollection Nestings()
        {
            return PlateNestings;
        }

        public override IEnumerable<CamItem> CamItems()
        {
            return Plates.Children;
        }

        /// <summary>
        /// Returns false without a material. Otherwise it compares thickness with the material
        /// thickness and then with the first plate's Thickness, each within a tolerance of 0.5. For
        /// example, material 3.0 and thickness 3.2 match.
        /// </summary>
        internal bool MatchThickness(double thickness)
        {
            if (Material == null)
                return false;
            var tol = 0.5;
            if (Material.ThicknessMM.EqualValue(thickness, tol))
                return true;
            var firstPlate = Plates.FirstChild();
            return firstPlate != null && firstPlate.Thickness.EqualValue(thickness, tol);
        }

        public override bool HasCamItems()
        {
            return Plates.Count > 0;
        }

        public override double GetGeometricThickness()
        {
            if (Material != null)
                return Material.ThicknessMM;
            return 0.0;
        }

        /// <summary>
        /// ActivePlate becomes null when no plates were loaded.
        /// </summary>
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            Plates = FirstOfType<PlateCamItems>();
            PlateNestings = FirstOfType<PlateCamNestings>();
            ActivePlate = Plates.Children.FirstOrDefault();
            UpdateContours();
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
        }

        /// <summary>
        /// Skips items whose ID is already among the plates, yet passes every given item to
        /// EnsureLayers. BeginUpdate and EndUpdate bracket the whole batch.
        /// </summary>
        public void AddUniqueCamItems(IEnumerable<PlateCamItem> camItems)
        {
            this.BeginUpdate();
            foreach(var item in camItems)
            {
                if(Plates.ContainsById(item.ID) == false)
                {
                    Plates.AddChild(item);
                }
            }
            EnsureLayers(camItems);
            this.EndUpdate();
        }

        /// <summary>
        /// Only the contours are cleared; the plates themselves stay.
        /// </summary>
        public void RemoveAllContours()
        {
            foreach (var item in Plates.Children)
            {
                item.Contours.RemoveAllChildren();
            }
        }
    }
}
