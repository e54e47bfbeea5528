/*
 * Wraps a topological shape as a node in the model tree, adding display state (visibility, color,
 * transparency, a helper flag) and a change notification per property under the EventTypes names.
 * Geometry queries such as Curve, Line, Circle and the Is* checks read the current Shape's type,
 * so they need Shape to be set. Visibility and the helper flag are also judged through ancestors,
 * so a hidden or helper parent affects its descendants. Archiving writes the settings plus an
 * index into the context's shared ShapeSet, and loading reverses this, so both need an
 * ItemSerializeContext.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Utils;
using BELTETRA.OCDotNet;
using SOLSAREL.AppFrameWork;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class FEItem : JD2Node
    {
        #region Fields

        private OCTopoDS_Shape _shape;
        private static string STORAGE_ID = "Settings";
        bool isHelperItem;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Only subclasses can set this; FEItem itself never does, so plain items stay false.
        /// </summary>
        public bool CanDeleteByUser { get; protected set; }
        bool _visible = true;
        public Color SelectionColor { get; set; } = Color.Aqua;
        Color _color = Color.Gray;
        double _transparency = 0.8;

        #endregion Properties

        #region Constructors

        public FEItem()
        {
        }

        /// <summary>
        /// Copies visibility, color and transparency and shares the same shape reference rather
        /// than copying geometry; SelectionColor, IsHelperItem and CanDeleteByUser are not copied
        /// here.
        /// </summary>
        public FEItem(FEItem orginal)
            : base(orginal)
        {
            this._visible = orginal._visible;
            this._color = orginal._color;
            this._shape = orginal._shape;
            this._transparency = orginal._transparency;
        }

        #endregion Constructors


        public OCTopoDS_Shape Shape
        {
            get => _shape;

            set
            {
                // Assigning an equal shape raises nothing and leaves the modified flag alone.
                if (value != _shape)
                {
                    _shape = value;
                    OnShapeChanged();
                }
            }
        }

        /// <summary>
        /// Subclasses can override this to react to new geometry; calling the base keeps both the
        /// Shape event and the modified flag.
        /// </summary>
        protected virtual void OnShapeChanged()
        {
            this.RaiseChanged(EventTypes.Shape);
            this.SetModified();
        }

        /// <summary>
        /// For an edge, adds first vertex, last vertex and midpoint, plus the circle centre for
        /// circular edges; for example an arc gives four points and a straight edge three. Other
        /// shape types add nothing here, leaving overrides free to extend the list.
        /// </summary>
        public virtual void CollectDefPoints(List<OCgp_Pnt> defPoints)
        {
            if (IsEdge())
            {
                defPoints.Add(this.AsEdge().FirstVertex().ToPoint());
                defPoints.Add(this.AsEdge().LastVertex().ToPoint());
                defPoints.Add(this.AsEdge().MidPoint());
                if (this.IsCircle())
                {
                    defPoints.Add(this.Circle().Axis().Location());
                }
            }
        }

        public OCgp_Pnt[] GetDefPoints()
        {
            var defPoints = new List<OCgp_Pnt>();
            CollectDefPoints(defPoints);
            return defPoints.ToArray();
        }

        public void Hide()
        {
            // Unlike the Visible setter, Hide and Show raise the Visible event even when the value
            // does not change.
            this._visible = false;
            this.RaiseChanged(EventTypes.Visible);
        }

        public void Show()
        {
            this._visible = true;
            this.RaiseChanged(EventTypes.Visible);
        }
        /// <summary>
        /// Returns false if this item or any FEItem ancestor is hidden; ancestors of other node
        /// types are skipped.
        /// </summary>
        public bool IsVisibleAndAncesters()
        {
            if (!Visible)
            {
                return false;
            }
            foreach (var item in Ancestors())
            {
                var feitem = item as FEItem;
                if (feitem != null)
                {
                    if (!feitem.Visible)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool IsHelperItem { get => isHelperItem;
            set {
                this.SetAndRaiseIfChanged(value, ref isHelperItem, null, EventTypes.IsHelperItem);
            } }

        /// <summary>
        /// Visible, Color and Transparency only raise their event; unlike a Shape change they do
        /// not call SetModified.
        /// </summary>
        public bool Visible
        {
            get => this._visible;
            set
            {
                if (value != this._visible)
                {
                    this._visible = value;
                    this.RaiseChanged(EventTypes.Visible);
                }
            }
        }

        public Color Color
        {
            get => this._color;
            set
            {
                if (value != this._color)
                {
                    this._color = value;
                    this.RaiseChanged(EventTypes.Color);
                }
            }
        }

        public double Transparency
        {
            get => this._transparency;
            set
            {
                if (value != this._transparency)
                {
                    this._transparency = value;
                    this.RaiseChanged(EventTypes.Transparency);
                }
            }
        }

        #region Events

        public static class EventTypes
        {
            #region Fields

            public const string Shape = "Shape";
            public const string Visible = "Visible";
            public const string Color = "Color";
            public const string Transparency = "Transparency";
            public const string IsHelperItem = "IsHelperItem";
            #endregion Fields
        }

        #endregion Events

        /// <summary>
        /// Returns null for non-edge shapes; Line and Circle also return null when the edge's curve
        /// is of another type, which is what IsLine and IsCircle test.
        /// </summary>
        public OCGeom_Curve Curve()
        {
            if (this.IsEdge())
            {
                return this.AsEdge().Curve();
            }

            return null;
        }

        public OCGeom_Line Line()
        {
            if (this.IsEdge())
            {
                return this.AsEdge().Curve() as OCGeom_Line;
            }

            return null;
        }

        public OCGeom_Circle Circle()
        {
            if (this.IsEdge())
            {
                return this.AsEdge().Curve() as OCGeom_Circle;
            }

            return null;
        }

        public virtual void TransForm(OCgp_Trsf tr)
        {
            // The transformed result goes through the Shape setter, so it raises the Shape event
            // and marks the item modified.
            this.Shape = this.Shape.Transformed(tr, true);
        }

        public bool IsCircle()
        {
            return this.Circle() != null;
        }

        public bool IsLine()
        {
            return this.Line() != null;
        }

        public FEItem TransFormed(OCgp_Trsf tr)
        {
            // Deep-clones first so the original stays untouched, then calls the virtual TransForm
            // so subclass state, such as a marker's wire, moves as well.
            var result = CloneExtensions.DeepClone(this);
            result.TransForm(tr);
            return result;
        }

        public bool IsFace()
        {
            return this.Shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_FACE;
        }

        public bool IsEdge()
        {
            return this.Shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_EDGE;
        }

        public bool IsSolid()
        {
            return this.Shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SOLID;
        }

        public bool IsVertex()
        {
            return this.Shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_VERTEX;
        }

        public OCTopoDS_Edge AsEdge()
        {
            return this.Shape.AsEdge();
        }

        public OCTopoDS_Face AsFace()
        {
            return this.Shape.AsFace();
        }

        public OCTopoDS_Vertex AsVertex()
        {
            return this.Shape.AsVertex();
        }

        public virtual FEItem Clone()
        {
            return new FEItem(this);
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            // The context must be an ItemSerializeContext, since its ShapeSet is used below.
            var fcontext = context as ItemSerializeContext;
            var ar = new DataDictionary();
            ar.AddValue("Transparency", this.Transparency);
            ar.AddValue("Visible", this.Visible);
            ar.AddColor("Color", this.Color);
            // The geometry is not written here; only the index returned by ShapeSet.Add is stored,
            // and LoadFromArchive maps it back through the same set.
            ar.AddValue("ShapeIndex", fcontext.ShapeSet.Add(this.Shape));
            ar.AddValue("IsHelperItem", this.IsHelperItem);
            folder.StoreDataDictionary(STORAGE_ID, ar);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);

            if (folder.FileExist(STORAGE_ID))
            {
                var fcontext = context as ItemSerializeContext;
                var ar = folder.LoadDataDictionary(STORAGE_ID);
                this.Visible = ar.GetBoolean("Visible");
                this.Transparency = ar.GetDouble("Transparency");
                this.Color = ar.GetColor("Color");
                // Assigning through the Shape setter raises the Shape event and marks the item
                // modified during loading.
                this.Shape = fcontext.ShapeSet[ar.GetInt32("ShapeIndex")];
                //为了之前项目兼容
                if (ar.Contains("IsHelperItem"))
                    this.IsHelperItem= ar.GetBoolean("IsHelperItem");
            }
        }

        /// <summary>
        /// Yields only this item's own shape; subclasses can yield more.
        /// </summary>
        public virtual IEnumerable<OCTopoDS_Shape> GetSubShapes()
        {
            yield return this.Shape;            
        }

        /// <summary>
        /// 查找子项目，常用与引用子项目
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        [SuppressMessage("CodeQuality", "IDE0060:删除未使用的参数", Justification = "<挂起>")]
        public virtual FEItem GetSubItemByIndex(int index)
        {
            // Index 0 means the item itself and any other index finds nothing; LookupSubItem
            // resolves a reference's PartIndex through this method.
            if (index == 0)
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// 查看父级是否是辅助件，继承可关闭此功能
        /// </summary>
        /// <returns></returns>
        public bool IsAncesterHelperItem()
        {
            // The item's own flag counts, and the walk covers all FEItem ancestors, not only the
            // direct parent.
            if (IsHelperItem) return true;
            foreach (var child in this.Ancestors().OfType<FEItem>())
            {
                if (child.IsHelperItem) return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing in FEItem; UpdateShapes in FERefInfoHelpers calls it with fuse false on
        /// each item it is given.
        /// </summary>
        public virtual void UpdateShape(bool fuse = false)
        {

        }
    }
}
