/*
 * Holds one OpenCASCADE shape plus any number of partner shapes, which are counted together as the
 * item's number of parts. Setting Shape or clearing the partners raises a Changed notification
 * with the Shape aspect. The partners and the spare-part count are written to and read from a
 * DataDictionary, with each shape stored by index in a shared ShapeSet. Import arguments can be
 * parsed from #M and #Q markers in a file name, and the check result is computed lazily and cached
 * until it is invalidated.
 */
using System;
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;
using WindMill.Archive;

namespace GALRERIO.Cad.CoreLib
{
    public class ShapeItem : GALRERIO.Cad.CoreLib.Groups.ItemGroupItem
    {
        public static class EventType
        {
            public static string Shape = "Shape";
        }
        protected OCTopoDS_Shape _shape;

        public ShapeItem()
            : this(null)
        {
        }

        public string ImportFileName
        {
            get;
            set;
        }

        /// <summary>
        /// Extra shapes belonging to the same item. They are counted in NrOfItems, returned by
        /// GetAllShapes and persisted by StorePartners.
        /// </summary>
        public List<OCTopoDS_Shape> PartnerShapes = new List<OCTopoDS_Shape>();
        #region import arguments
        Dictionary<string, string> _importArguments = new Dictionary<string, string>();
        public Dictionary<string, string> ImportArguments
        {
            get { return _importArguments; }
            set { _importArguments = value; }
        }

        #endregion

        public ShapeItem(ModelItem owner)
            : base(owner)
        {
        }

        public virtual OCTopoDS_Shape Shape
        {
            get
            {
                return _shape;
            }
            set
            {
                // Raises the Shape aspect on every assignment, even when the same shape is set
                // again.
                _shape = value;
                RaiseChanged(EventType.Shape);
            }
        }

        public virtual DebugShapes CreateDebugShapes(string name = null)
        {
            DebugShapes debugShapes = new DebugShapes(name);
            debugShapes.AddShape(name, Shape);
            return debugShapes;
        }

        /// <summary>
        /// Defaults to Shape, but subclasses may return a different shape for display. GetAllShapes
        /// uses this property rather than Shape.
        /// </summary>
        public virtual OCTopoDS_Shape DisplayShape
        {
            get
            {
                return Shape;
            }
        }

        /// <summary>
        /// Produces text of the form name_production.STP from the inherited SanitizedName(26) and
        /// ProductionName.
        /// </summary>
        public override string ProductID
        {
            get { return String.Format("{0}_{1}.STP", SanitizedName(26), ProductionName); }
        }

        [GALRERIOCadBrouwsable]
        [GALRERIOCadCadVisualAspect]
        [GALRERIOCadCategory("2) Info")]
        [GALRERIOCadDisplayName("Number of items")]
        public int NrOfItems
        {
            // The main shape counts as one item, so an item with 2 partners reports 3.
            get { return this.PartnerShapes.Count + 1; }
        }

        int _nrOfSpareParts = 0;
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCadVisualAspect]
        [GALRERIOCadCategory("2) Info")]
        [GALRERIOCadDisplayName("Number of spare parts")]
        public int NrOfSpareParts
        {
            get { return  _nrOfSpareParts; }
            // Values are clamped into 0..100: setting 150 stores 100, and setting -3 stores 0.
            set
            {
                this._nrOfSpareParts = value;
                if ((this._nrOfSpareParts < 0))
                {
                    this._nrOfSpareParts = 0;
                }
                if ((this._nrOfSpareParts > 100))
                {
                    this._nrOfSpareParts = 100;
                }
            }
        }

        public bool HasPartnerShapes()
        {
            return PartnerShapes != null && PartnerShapes.Count > 0;
        }

        /// <summary>
        /// Writes the partner count, then one key per partner (PartnerShapes.0, PartnerShapes.1,
        /// ...). Each key holds the value that shapeSet.Add returns, which LoadPartners reads back
        /// as an int index into the same set. This key layout must stay in step with LoadPartners.
        /// </summary>
        protected void StorePartners(DataDictionary dd, ShapeSet shapeSet)
        {
            dd.AddValue("PartnerShapes.Count", PartnerShapes.Count);

            int counter = 0;
            foreach (OCTopoDS_Shape shape in PartnerShapes)
            {
                dd.AddValue(String.Format("PartnerShapes.{0}", counter++), shapeSet.Add(shape));
            } 
            dd.AddValue("NrOfSpareParts", NrOfSpareParts);

        }

        public void ClearPartnerShapes()
        {
            PartnerShapes.Clear();
            RaiseChanged(EventType.Shape);
        }


        /// <summary>
        /// Data with no PartnerShapes.Count key is left untouched, and a missing NrOfSpareParts
        /// keeps the current value. Loaded shapes are appended to PartnerShapes without clearing it
        /// first. The spare-part value goes through the clamping setter.
        /// </summary>
        protected void LoadPartners(DataDictionary dd, ShapeSet shapeSet)
        {
            if(!dd.Contains("PartnerShapes.Count"))
            {
                return;
            }
            int count = dd.GetInt32("PartnerShapes.Count");

            for (int i = 0; i < count; i++)
            {
                PartnerShapes.Add(shapeSet[dd.GetInt32(String.Format("PartnerShapes.{0}", i))]);
            }
            if (dd.Contains("NrOfSpareParts"))
            {
                NrOfSpareParts = dd.GetInt32("NrOfSpareParts");
            }

        }

        /// <summary>
        /// DisplayShape comes first, followed by the partners in list order.
        /// </summary>
        internal IEnumerable<OCTopoDS_Shape> GetAllShapes()
        {
            List<OCTopoDS_Shape> shapes = new List<OCTopoDS_Shape>();
            shapes.Add(DisplayShape);
            shapes.AddRange(this.PartnerShapes);
            return shapes;
        }


        public virtual ShapeItem Copy()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Offsets the base Shape, not DisplayShape, by handing it to OCUtils with the given
        /// tolerance.
        /// </summary>
        public virtual OCTopoDS_Shape GetCuttingShape(double toleranceToCut)
        {
            return OCUtils.MakeOffsetShapeArcMethod(Shape, toleranceToCut);
        }

        /// <summary>
        /// Splits on underscores and treats parts beginning with #M or #Q, in either case, as
        /// material and quantity. The value is everything after the two-character marker, extension
        /// included. Example: bracket_#MSteel_#Q4.stp gives Material Steel and Quantity 4.stp, and
        /// returns bracket. Dictionary.Add throws ArgumentException if a key is already present, as
        /// with a second #M part or a repeated call.
        /// </summary>
        public string ReadImportArgumentsFromFileName(string fileName)
        {
            foreach (string part in fileName.Split(new char[] { '_' }))
            {
                if (part.ToUpper().StartsWith("#M"))
                {
                    ImportArguments.Add("Material",part.Substring(2));
                }
                if(part.ToUpper().StartsWith("#Q"))
                {
                    ImportArguments.Add("Quantity", part.Substring(2));
                }
            }
            return SanitizeImportArgumentsFromFileName(fileName);
        }

        /// <summary>
        /// Removes each marker part together with the underscore in front of it. A marker that is
        /// the very first part has no leading underscore and so stays in the result.
        /// </summary>
        public string SanitizeImportArgumentsFromFileName(string fileName)
        {
            foreach (string part in fileName.Split(new char[] { '_' }))
            {
                if(part.ToUpper().StartsWith("#M") || part.ToUpper().StartsWith("#Q"))
                {
                    fileName =  fileName.Replace("_" + part, "");
                }
           }
            return fileName;
        }

        /// <summary>
        /// A null dictionary is ignored. A key that already exists in ImportArguments makes Add
        /// throw ArgumentException.
        /// </summary>
        public void ReadImportArgumentsFromDictionary(Dictionary<string, string> arguments)
        {
            if (arguments == null)
            {
                return;
            }

            foreach (var item in arguments)
            {
                this.ImportArguments.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// To be implemented in polymorphic decendents.
        /// </summary>
        public virtual void HandleImportArguments()
        {
        }

        ItemCheckResult _itemCheckResult = null;
        /// <summary>
        /// Computed on first access through GetItemCheckResult and then cached. Call
        /// InvalidateItemCheckResult after changes so the next read recomputes it.
        /// </summary>
        public ItemCheckResult ItemCheckResult
        {
            get
            {
                if (_itemCheckResult == null)
                {
                    _itemCheckResult = GetItemCheckResult();
                }
                return _itemCheckResult;
            }
        }

        protected virtual ItemCheckResult GetItemCheckResult()
        {
            return new ItemCheckResult();
        }

        public void InvalidateItemCheckResult()
        {
            _itemCheckResult = null;
        }

        /// <summary>
        /// Both read ItemCheckResult, so they trigger the computation if nothing is cached yet.
        /// </summary>
        public bool HasError { get { return ItemCheckResult.HasError; } }
        public bool HasWarning{ get { return ItemCheckResult.HasWarning; } }
    }
}
