using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.View.Visualizers
{
    /// <summary>
    /// One node of a visualizer's tree: a subject (the model item it shows, may be null), a name,
    /// the AIS objects it shows and its child nodes. A node is hidden until Show; while it is
    /// shown, objects added to it are displayed at once. Colours, transparency, line colour and
    /// width, selection mode and transformation apply to the node's own objects, the ...Deep
    /// forms to the whole subtree.
    /// </summary>
    public class VisualNode
    {
        private readonly List<VisualNode> children = new List<VisualNode>();
        private readonly List<OCAIS_InteractiveObject> aisObjects = new List<OCAIS_InteractiveObject>();
        private OCgp_Trsf transformation;

        /// <summary>The node is added to the parent's children; a node without parent is a root.</summary>
        public VisualNode(object subject, string name, ObjectVisualizer visualizer, VisualNode parent)
        {
            Subject = subject;
            Name = name;
            Visualizer = visualizer;
            Parent = parent;
            parent?.children.Add(this);
        }

        /// <summary>A child of the parent named after the subject.</summary>
        public VisualNode(object subject, ObjectVisualizer visualizer, VisualNode parent)
            : this(subject, subject?.ToString(), visualizer, parent)
        {
        }

        public object Subject { get; set; }
        public string Name { get; }
        public ObjectVisualizer Visualizer { get; }
        public VisualNode Parent { get; private set; }
        public View3D View => Visualizer?.View;
        public IEnumerable<VisualNode> Children => children.ToList();
        public IEnumerable<OCAIS_Shape> AisShapes => aisObjects.OfType<OCAIS_Shape>().ToList();
        public bool ContainsAisObjects => aisObjects.Count > 0;
        internal bool IsVisible { get; private set; }
        internal int SelectionMode { get; private set; }
        internal int SelectionPriority { get; private set; }

        /// <summary>The transformation of the node's objects; null while none was set.</summary>
        public OCgp_Trsf Transformation => transformation;

        private OCAIS_InteractiveContext Context => Visualizer?.Context;

        private IEnumerable<VisualNode> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in children.ToList())
                foreach (var node in child.SelfAndDescendants())
                    yield return node;
        }

        #region Tree

        /// <summary>The child showing the subject under the name; made when there is none.</summary>
        public VisualNode GetOrCreateNode(object subject, string name)
        {
            var node = children.FirstOrDefault(c => Equals(c.Subject, subject) && c.Name == name);
            return node ?? new VisualNode(subject, name, Visualizer, this);
        }

        public VisualNode GetOrCreateNodeBySubject(object subject)
        {
            return GetNodeBySubject(subject) ?? new VisualNode(subject, subject?.ToString(), Visualizer, this);
        }

        public VisualNode GetOrCreateNodeByName(string name)
        {
            return children.FirstOrDefault(c => c.Name == name) ?? new VisualNode(null, name, Visualizer, this);
        }

        /// <summary>The direct child showing the subject; null if there is none.</summary>
        public VisualNode GetNodeBySubject(object subject)
        {
            return children.FirstOrDefault(c => c.Subject != null && Equals(c.Subject, subject));
        }

        /// <summary>A new child for the subject, even when one exists already.</summary>
        public VisualNode AddChild(object subject)
        {
            return new VisualNode(subject, subject?.ToString(), Visualizer, this);
        }

        /// <summary>Makes the node a child of this one (taking it from its parent); a child already stays once.</summary>
        public VisualNode AddChild(VisualNode node)
        {
            if (node.Parent != this)
            {
                node.Parent?.children.Remove(node);
                node.Parent = this;
            }
            if (!children.Contains(node))
                children.Add(node);
            return node;
        }

        public VisualNode AddChildByName(string name)
        {
            return new VisualNode(null, name, Visualizer, this);
        }

        public bool ContainsSubject(object subject) => GetNodeBySubject(subject) != null;

        public bool ContainsSubjectDeep(object subject)
        {
            return SelfAndDescendants().Skip(1).Any(n => n.Subject != null && Equals(n.Subject, subject));
        }

        /// <summary>All nodes of type T below this one, depth first.</summary>
        public IEnumerable<T> GetNodesOfType<T>() where T : VisualNode
        {
            return SelfAndDescendants().Skip(1).OfType<T>().ToList();
        }

        /// <summary>The first subject of type T on the way from this node up to the root; default if none.</summary>
        internal T LookupSubject<T>()
        {
            for (var node = this; node != null; node = node.Parent)
                if (node.Subject is T subject)
                    return subject;
            return default(T);
        }

        /// <summary>
        /// A new node beside this one (under the same parent) for the subject, with copies of this
        /// node's objects and children; hidden until shown.
        /// </summary>
        public VisualNode CloneDeep(object subject)
        {
            var clone = new VisualNode(subject, Name, Visualizer, Parent);
            CopyInto(clone);
            return clone;
        }

        private void CopyInto(VisualNode target)
        {
            target.transformation = transformation;
            target.SelectionMode = SelectionMode;
            target.SelectionPriority = SelectionPriority;
            foreach (var ais in aisObjects)
            {
                var shape = ais as OCAIS_Shape;
                if (shape == null)
                    continue;
                var copy = new OCAIS_Shape(shape.Shape());
                if (shape.HasColor()) copy.SetColor(shape.Color());
                copy.SetTransparency(shape.Transparency());
                copy.SetWidth(shape.Width());
                if (shape.Material() != null) copy.SetMaterial(shape.Material());
                copy.Attributes().SetLineAspect(shape.Attributes().LineAspect());
                copy.Attributes().SetPointAspect(shape.Attributes().PointAspect());
                target.Add(copy);
            }
            foreach (var child in children.ToList())
                child.CopyInto(new VisualNode(child.Subject, child.Name, Visualizer, target));
        }

        #endregion

        #region Adding objects

        /// <summary>Adds an AIS object made elsewhere (dimensions, labels); it shows with the node.</summary>
        public OCAIS_InteractiveObject AddAisShape(OCAIS_InteractiveObject ais)
        {
            return Add(ais);
        }

        private T Add<T>(T ais) where T : OCAIS_InteractiveObject
        {
            aisObjects.Add(ais);
            if (transformation != null)
                ais.SetLocalTransformation(transformation);
            Visualizer?.Register(ais, this);
            if (IsVisible)
                Display(ais);
            return ais;
        }

        private OCAIS_Shape NewShape(OCTopoDS_Shape shape, Color color)
        {
            var ais = new OCAIS_Shape(shape);
            ais.SetColor(OCColors.ToOCCColor(color));
            return ais;
        }

        /// <summary>A shape in the renderer's default colour.</summary>
        public OCAIS_Shape AddShape(OCTopoDS_Shape shape)
        {
            return Add(new OCAIS_Shape(shape));
        }

        /// <summary>A shaded shape in the colour; transparency 0 is opaque, 1 invisible.</summary>
        public OCAIS_Shape AddShape(OCTopoDS_Shape shape, Color color, double transparency = 0)
        {
            var ais = NewShape(shape, color);
            ais.SetTransparency(transparency);
            return Add(ais);
        }

        /// <summary>One AIS object per shape.</summary>
        public void AddShapes(IEnumerable<OCTopoDS_Shape> shapes, Color color, double transparency = 0)
        {
            foreach (var shape in shapes)
                AddShape(shape, color, transparency);
        }

        private OCAIS_Shape AddLine(OCTopoDS_Shape shape, Color color, double width, OCAspect_TypeOfLine lineType)
        {
            var ais = NewShape(shape, color);
            ais.SetWidth(width);
            ais.Attributes().SetLineAspect(new OCPrs3d_LineAspect(OCColors.ToOCCColor(color), lineType, width));
            return Add(ais);
        }

        public OCAIS_Shape AddEdge(OCTopoDS_Edge edge, Color color, double width = 1, OCAspect_TypeOfLine lineType = OCAspect_TypeOfLine.Aspect_TOL_SOLID)
        {
            return AddLine(edge, color, width, lineType);
        }

        /// <summary>One AIS object per edge.</summary>
        public void AddEdges(IEnumerable<OCTopoDS_Edge> edges, Color color, double width = 1, OCAspect_TypeOfLine lineType = OCAspect_TypeOfLine.Aspect_TOL_SOLID)
        {
            foreach (var edge in edges)
                AddLine(edge, color, width, lineType);
        }

        /// <summary>The edges of the shape in one compound, shown as one AIS object.</summary>
        public OCAIS_Shape AddEdges(OCTopoDS_Shape shape, Color color, double width = 1)
        {
            var edges = new List<OCTopoDS_Edge>();
            for (var ex = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_EDGE); ex.More(); ex.Next())
                edges.Add(OCTopoDS.Edge(ex.Current()));
            return AddEdgesAsCompound(edges, color, width);
        }

        /// <summary>All edges in one compound, shown as one AIS object.</summary>
        public OCAIS_Shape AddEdgesAsCompound(IEnumerable<OCTopoDS_Edge> edges, Color color, double width = 1, OCAspect_TypeOfLine lineType = OCAspect_TypeOfLine.Aspect_TOL_SOLID)
        {
            var builder = new OCBRep_Builder();
            var compound = new OCTopoDS_Compound();
            builder.MakeCompound(compound);
            foreach (var edge in edges)
                builder.Add(compound, edge);
            return AddLine(compound, color, width, lineType);
        }

        public OCAIS_Shape AddWire(OCTopoDS_Wire wire, Color color, double width = 1, OCAspect_TypeOfLine lineType = OCAspect_TypeOfLine.Aspect_TOL_SOLID)
        {
            return AddLine(wire, color, width, lineType);
        }

        public void AddWires(IEnumerable<OCTopoDS_Wire> wires, Color color, double width = 1, OCAspect_TypeOfLine lineType = OCAspect_TypeOfLine.Aspect_TOL_SOLID)
        {
            foreach (var wire in wires)
                AddLine(wire, color, width, lineType);
        }

        /// <summary>A vertex drawn with the point aspect (marker, colour, size).</summary>
        public OCAIS_Shape AddVertex(OCTopoDS_Vertex vertex, OCPrs3d_PointAspect aspect)
        {
            var ais = new OCAIS_Shape(vertex);
            ais.SetColor(aspect.Color());
            ais.Attributes().SetPointAspect(aspect);
            return Add(ais);
        }

        public OCAIS_Shape AddVertex(OCgp_Pnt point, OCPrs3d_PointAspect aspect)
        {
            return AddVertex(new OCBRepBuilderAPI_MakeVertex(point).Vertex(), aspect);
        }

        /// <summary>A vertex drawn with the point aspect, the object itself in the colour.</summary>
        public OCAIS_Shape AddVertex(OCgp_Pnt point, Color color, OCPrs3d_PointAspect aspect)
        {
            var ais = AddVertex(point, aspect);
            ais.SetColor(OCColors.ToOCCColor(color));
            return ais;
        }

        public OCAIS_Shape AddPoint(OCgp_Pnt point, OCPrs3d_PointAspect aspect)
        {
            return AddVertex(point, aspect);
        }

        /// <summary>A point drawn as a marker (a ring unless given) of the colour and size.</summary>
        public OCAIS_Shape AddPoint(OCgp_Pnt point, Color color, double size, OCAspect_TypeOfMarker marker = OCAspect_TypeOfMarker.Aspect_TOM_RING1)
        {
            return AddVertex(point, new OCPrs3d_PointAspect(marker, OCColors.ToOCCColor(color), size));
        }

        /// <summary>An arrow-less axis: the edge of the length from the point along the direction, and the point marked when size is above 0.</summary>
        public OCAIS_Shape AddAxis(OCgp_Dir dir, OCgp_Pnt point, double length, Color color, double originSize)
        {
            var end = point.Translated(new OCgp_Vec(dir).Multiplied(length));
            var ais = AddEdge(new OCBRepBuilderAPI_MakeEdge(point, end).Edge(), color, 2);
            if (originSize > 0)
                AddPoint(point, color, originSize);
            return ais;
        }

        /// <summary>The three axes of the placement in red (X), green (Y) and blue (Z), each of the length.</summary>
        public void AddAxis2(OCgp_Ax2 axis, double length)
        {
            AddAxis(axis.XDirection(), axis.Location(), length, Color.Red, 0);
            AddAxis(axis.YDirection(), axis.Location(), length, Color.Green, 0);
            AddAxis(axis.Direction(), axis.Location(), length, Color.Blue, 0);
        }

        /// <summary>The three axes of the frame in red (X), green (Y) and blue (Z); the origin marked when size is above 0.</summary>
        public void AddAxis3(OCgp_Ax3 axis, double length, double originSize)
        {
            AddAxis(axis.XDirection(), axis.Location(), length, Color.Red, 0);
            AddAxis(axis.YDirection(), axis.Location(), length, Color.Green, 0);
            AddAxis(axis.Direction(), axis.Location(), length, Color.Blue, 0);
            if (originSize > 0)
                AddPoint(axis.Location(), Color.Black, originSize);
        }

        #endregion

        #region Showing

        private void Display(OCAIS_InteractiveObject ais)
        {
            var context = Context;
            if (context == null)
                return;
            context.Display(ais, false);
            if (SelectionMode < 0)
                context.Deactivate(ais);
            else
                context.Activate(ais, SelectionMode);
        }

        /// <summary>Shows this node and its subtree.</summary>
        public void Show() => Show(true);

        /// <summary>Shows this node's objects, with deep its subtree too (each child through its own Show).</summary>
        public virtual void Show(bool deep)
        {
            View?.BeginUpdate();
            IsVisible = true;
            foreach (var ais in aisObjects)
                Display(ais);
            if (deep)
                foreach (var child in children.ToList())
                    child.Show(true);
            View?.EndUpdate();
        }

        /// <summary>Hides this node and its subtree; the objects stay in the node.</summary>
        public void Hide() => Hide(true);

        /// <summary>Hides this node's objects, with deep its subtree too (each child through its own Hide).</summary>
        public virtual void Hide(bool deep)
        {
            View?.BeginUpdate();
            IsVisible = false;
            foreach (var ais in aisObjects)
                Context?.Erase(ais, false);
            if (deep)
                foreach (var child in children.ToList())
                    child.Hide(true);
            View?.EndUpdate();
        }

        public void SetVisibleDeep(bool visible)
        {
            if (visible) Show(); else Hide();
        }

        internal void DisplayShown()
        {
            foreach (var node in SelfAndDescendants())
                if (node.IsVisible)
                    foreach (var ais in node.aisObjects)
                        node.Display(ais);
        }

        #endregion

        #region Removing

        private void RemoveAis()
        {
            var context = Context;
            foreach (var ais in aisObjects)
            {
                context?.Remove(ais, false);
                Visualizer?.Unregister(ais);
            }
            aisObjects.Clear();
        }

        /// <summary>Removes this node's own objects; the children stay.</summary>
        public virtual void Clear()
        {
            RemoveAis();
            View?.UpdateView();
        }

        /// <summary>Removes all child nodes; the node's own objects stay.</summary>
        public void RemoveChildren()
        {
            foreach (var child in children.ToList())
                child.Remove();
            View?.UpdateView();
        }

        /// <summary>Removes this node's objects and all child nodes; the node itself stays.</summary>
        public void RemoveAisAndChildren()
        {
            RemoveAis();
            foreach (var child in children.ToList())
                child.Remove();
            View?.UpdateView();
        }

        /// <summary>Removes the node with its subtree from the view and from its parent.</summary>
        public virtual void Remove()
        {
            RemoveAis();
            foreach (var child in children.ToList())
                child.Remove();
            Parent?.children.Remove(this);
            Parent = null;
            View?.UpdateView();
        }

        #endregion

        #region Appearance

        private void ForEachAis(bool deep, Action<OCAIS_InteractiveObject> action)
        {
            foreach (var node in deep ? SelfAndDescendants() : new[] { this })
                foreach (var ais in node.aisObjects)
                {
                    action(ais);
                    if (node.IsVisible)
                        node.Context?.Redisplay(ais, false);
                }
            View?.UpdateView();
        }

        public void SetColor(Color color) => ForEachAis(false, a => a.SetColor(OCColors.ToOCCColor(color)));
        public void SetColorDeep(Color color) => ForEachAis(true, a => a.SetColor(OCColors.ToOCCColor(color)));
        public void SetTransparency(double transparency) => ForEachAis(false, a => a.SetTransparency(transparency));
        public void SetTransparencyDeep(double transparency) => ForEachAis(true, a => a.SetTransparency(transparency));

        private static void SetLine(OCAIS_InteractiveObject ais, Color? color, double? width)
        {
            var line = ais.Attributes().LineAspect();
            var c = color.HasValue ? OCColors.ToOCCColor(color.Value) : line?.Color() ?? ais.Color();
            var w = width ?? line?.Width() ?? ais.Width();
            ais.Attributes().SetLineAspect(new OCPrs3d_LineAspect(c, line?.TypeOfLine() ?? OCAspect_TypeOfLine.Aspect_TOL_SOLID, w));
            if (width.HasValue)
                ais.SetWidth(width.Value);
        }

        /// <summary>The colour of the lines (edges, wires, face boundaries).</summary>
        public void SetLineColor(Color color) => ForEachAis(false, a => SetLine(a, color, null));
        public void SetLineColorDeep(Color color) => ForEachAis(true, a => SetLine(a, color, null));
        public void SetLineWidth(double width) => ForEachAis(false, a => SetLine(a, null, width));
        public void SetLineWidthDeep(double width) => ForEachAis(true, a => SetLine(a, null, width));

        /// <summary>The polygon offsets of the node's shapes (pushes their faces back in depth).</summary>
        public void SetPolygonOffset(int mode, float factor) => ForEachAis(false, a => (a as OCAIS_Shape)?.SetPolygonOffsets(mode, factor));

        /// <summary>Gives the subtree's objects the non-reflecting material; a transparency of 0 or more is set with it.</summary>
        public void RemoveMaterial(double transparency = -1)
        {
            ForEachAis(true, a =>
            {
                a.SetMaterial(AisHelpers.NonReflectMaterial());
                if (transparency >= 0)
                    a.SetTransparency(transparency);
            });
        }

        /// <summary>
        /// The AIS selection mode of the subtree's objects (-1: not selectable, 0: whole shapes,
        /// 1 vertices, 2 edges, 3 wires, 4 faces ...). With check false the objects are made
        /// unselectable.
        /// </summary>
        public void SetSelectionMode(int mode, bool check = true)
        {
            foreach (var node in SelfAndDescendants())
            {
                node.SelectionMode = check ? mode : -1;
                if (node.IsVisible)
                    foreach (var ais in node.aisObjects)
                        node.Display(ais);
            }
        }

        public void SetSelectionMode(OCSelectionMode mode, bool check = true) => SetSelectionMode((int)mode, check);

        public void SetSelectionPriority(int priority, bool deep = false)
        {
            foreach (var node in deep ? SelfAndDescendants() : new[] { this })
                node.SelectionPriority = priority;
        }

        /// <summary>
        /// Sets the transformation of the node's objects; with multiply it is applied after the
        /// transformation the node has, with deep the subtree gets it the same way.
        /// </summary>
        public void SetTransformation(OCgp_Trsf trsf, bool multiply = false, bool deep = false)
        {
            foreach (var node in deep ? SelfAndDescendants() : new[] { this })
            {
                node.transformation = multiply && node.transformation != null ? trsf.Multiplied(node.transformation) : trsf;
                foreach (var ais in node.aisObjects)
                    ais.SetLocalTransformation(node.transformation);
            }
            View?.UpdateView();
        }

        public void SetTransformationDeep(OCgp_Trsf trsf, bool multiply = false) => SetTransformation(trsf, multiply, true);

        /// <summary>Moves the shapes themselves (not their display transformation) by the transformation.</summary>
        public void TransformShapes(OCgp_Trsf trsf, bool deep = false)
        {
            var location = new OCTopLoc_Location(trsf);
            ForEachAis(deep, a =>
            {
                if (a is OCAIS_Shape s && s.Shape() != null)
                    s.Set(s.Shape().Moved(location));
            });
        }

        #endregion

        public override string ToString() => Name ?? base.ToString();
    }
}
