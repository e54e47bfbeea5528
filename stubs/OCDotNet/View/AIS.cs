// Part of the BELTETRA.OCDotNet stand-in: the AIS presentation objects, their aspects and the
// interactive context. Rendering draws nothing and never throws. AIS objects hold their shape,
// colour, transparency, width, material and transformation; the context holds what is displayed,
// activated for selection and selected, so GALRERIO.Cad.View can read it all back; an object whose
// own selection mode is -1 is never activated. There is no
// picking: nothing is ever detected under the mouse, and a pick (Select, ShiftSelect) leaves the
// selection as SetSelected made it.
using System.Collections.Generic;

namespace BELTETRA.OCDotNet
{
    public enum OCAspect_TypeOfLine { Aspect_TOL_SOLID, Aspect_TOL_DASH, Aspect_TOL_DOTDASH }
    public enum OCAspect_TypeOfMarker { Aspect_TOM_POINT, Aspect_TOM_O, Aspect_TOM_O_POINT, Aspect_TOM_RING1, Aspect_TOM_RING3, Square, Circle, Cross }
    public enum OCGraphic3d_NameOfMaterial { Graphic3d_NOM_MATT, Graphic3d_NOM_DEFAULT, Graphic3d_NOM_SILVER }

    public partial class OCPrs3d_LineAspect
    {
        internal OCQuantity_Color color;
        internal OCAspect_TypeOfLine type;
        internal double width;
        public OCPrs3d_LineAspect(OCQuantity_Color color, OCAspect_TypeOfLine type, double width) { this.color = color; this.type = type; this.width = width; }
        public OCQuantity_Color Color() => color;
        public OCAspect_TypeOfLine TypeOfLine() => type;
        public double Width() => width;
    }

    public partial class OCPrs3d_PointAspect
    {
        internal OCAspect_TypeOfMarker type;
        internal OCQuantity_Color color;
        internal double scale;
        public OCPrs3d_PointAspect(OCAspect_TypeOfMarker type, OCQuantity_Color color, double scale) { this.type = type; this.color = color; this.scale = scale; }
        public OCQuantity_Color Color() => color;
    }

    public partial class OCPrs3d_Drawer
    {
        internal OCPrs3d_LineAspect lineAspect;
        internal OCPrs3d_PointAspect pointAspect;
        public void SetLineAspect(OCPrs3d_LineAspect aspect) { lineAspect = aspect; }
        public OCPrs3d_LineAspect LineAspect() => lineAspect;
        public void SetPointAspect(OCPrs3d_PointAspect aspect) { pointAspect = aspect; }
        public OCPrs3d_PointAspect PointAspect() => pointAspect;
    }

    public partial class OCGraphic3d_MaterialAspect
    {
        internal OCGraphic3d_NameOfMaterial name;
        internal double transparency;
        public OCGraphic3d_MaterialAspect(OCGraphic3d_NameOfMaterial name) { this.name = name; }
        public void SetTransparency(double value) { transparency = value; }
    }

    public partial class OCAIS_InteractiveObject
    {
        internal OCQuantity_Color color;
        internal double transparency;
        internal double width = 1;
        internal OCgp_Trsf localTransformation;
        internal OCGraphic3d_MaterialAspect material;
        internal OCPrs3d_Drawer drawer = new OCPrs3d_Drawer();

        public void SetColor(OCQuantity_Color color) { this.color = color; }
        public bool HasColor() => color != null;
        /// <summary>The colour given last; null when none was given.</summary>
        public OCQuantity_Color Color() => color;
        public void SetTransparency(double value) { transparency = value; }
        public double Transparency() => transparency;
        public void SetWidth(double value) { width = value; }
        public double Width() => width;
        public void SetLocalTransformation(OCgp_Trsf trsf) { localTransformation = trsf; }
        public bool HasTransformation() => localTransformation != null;
        public OCgp_Trsf LocalTransformation() => localTransformation ?? new OCgp_Trsf();
        public void SetMaterial(OCGraphic3d_MaterialAspect aspect) { material = aspect; }
        public OCGraphic3d_MaterialAspect Material() => material;
        public OCPrs3d_Drawer Attributes() => drawer;
        internal int selectionPriority;
        public void SetSelectionPriority(int priority) { selectionPriority = priority; }
        public void SetToUpdate() { }
    }

    public partial class OCAIS_Shape : OCAIS_InteractiveObject
    {
        internal OCTopoDS_Shape shape;
        public OCAIS_Shape(OCTopoDS_Shape shape) { this.shape = shape; }
        public OCTopoDS_Shape Shape() => shape;
        public void Set(OCTopoDS_Shape shape) { this.shape = shape; }
    }

    public partial class OCSelectMgr_Filter { }

    public partial class OCStdSelect_ShapeTypeFilter : OCSelectMgr_Filter
    {
        internal OCTopAbs_ShapeEnum type;
        public OCStdSelect_ShapeTypeFilter(OCTopAbs_ShapeEnum type) { this.type = type; }
        public OCTopAbs_ShapeEnum Type() => type;
    }

    public partial class OCAIS_InteractiveContext
    {
        internal readonly OCV3d_Viewer viewer;
        internal readonly List<OCAIS_InteractiveObject> displayed = new List<OCAIS_InteractiveObject>();
        internal readonly Dictionary<OCAIS_InteractiveObject, List<int>> activated = new Dictionary<OCAIS_InteractiveObject, List<int>>();
        internal readonly List<OCAIS_InteractiveObject> selected = new List<OCAIS_InteractiveObject>();
        internal readonly List<OCSelectMgr_Filter> filters = new List<OCSelectMgr_Filter>();
        internal int localContexts;
        internal int selectedIndex;
        internal bool automaticHilight = true;
        internal bool autoActivateSelection = true;
        internal OCTopAbs_ShapeEnum? standardMode;

        public OCAIS_InteractiveContext(OCV3d_Viewer viewer) { this.viewer = viewer; viewer?.contexts.Add(this); }

        public void Display(OCAIS_InteractiveObject obj, bool updateViewer = true)
        {
            if (!displayed.Contains(obj)) displayed.Add(obj);
            if (autoActivateSelection && obj.selectionMode >= 0 && !activated.ContainsKey(obj)) activated[obj] = new List<int> { 0 };
        }
        /// <summary>The object stays known to the context, selectable again once displayed.</summary>
        public void Erase(OCAIS_InteractiveObject obj, bool updateViewer = true) { displayed.Remove(obj); selected.Remove(obj); }
        public void Remove(OCAIS_InteractiveObject obj, bool updateViewer = true) { displayed.Remove(obj); selected.Remove(obj); activated.Remove(obj); }
        public void Redisplay(OCAIS_InteractiveObject obj, bool updateViewer = true, bool allModes = false) { }
        public bool IsDisplayed(OCAIS_InteractiveObject obj) => displayed.Contains(obj);
        public void UpdateCurrentViewer() { }

        public void Activate(OCAIS_InteractiveObject obj, int mode = 0)
        {
            if (obj.selectionMode < 0) return;
            if (!activated.TryGetValue(obj, out var modes)) activated[obj] = modes = new List<int>();
            if (!modes.Contains(mode)) modes.Add(mode);
        }
        public void Deactivate(OCAIS_InteractiveObject obj) { activated[obj] = new List<int>(); selected.Remove(obj); }
        public bool IsActivated(OCAIS_InteractiveObject obj) => activated.TryGetValue(obj, out var modes) && modes.Count > 0;

        public void SetSelected(OCAIS_InteractiveObject obj, bool updateViewer = true) { selected.Clear(); selected.Add(obj); }
        public void ClearSelected(bool updateViewer = true) { selected.Clear(); }
        public void InitSelected() { selectedIndex = 0; }
        public bool MoreSelected() => selectedIndex < selected.Count;
        public void NextSelected() { selectedIndex++; }
        public OCAIS_InteractiveObject SelectedInteractive() => selected[selectedIndex];
        public bool HasSelectedShape() => selected[selectedIndex] is OCAIS_Shape;
        public OCTopoDS_Shape SelectedShape() => (selected[selectedIndex] as OCAIS_Shape)?.Shape();
        public void UpdateSelected(bool updateViewer = true) { }

        /// <summary>Nothing is drawn, so nothing is ever detected under the mouse.</summary>
        public void MoveTo(int x, int y, OCV3d_View view, bool updateViewer = true) { }
        public bool HasDetected() => false;
        public OCAIS_InteractiveObject DetectedInteractive() => null;
        public bool HasDetectedShape() => false;
        public OCTopoDS_Shape DetectedShape() => null;
        public void Select(bool updateViewer = true) { }
        public void Select(int xMin, int yMin, int xMax, int yMax, OCV3d_View view, bool updateViewer = true) { }
        public void Select(OCTColgp_Array1OfPnt2d polyline, OCV3d_View view, bool updateViewer = true) { }
        public void ShiftSelect(bool updateViewer = true) { }

        public void AddFilter(OCSelectMgr_Filter filter) { if (!filters.Contains(filter)) filters.Add(filter); }
        public void RemoveFilters() { filters.Clear(); }

        public int OpenLocalContext(bool useDisplayedObjects = true, bool allowShapeDecomposition = true, bool acceptEraseOfObjects = false) => ++localContexts;
        /// <summary>
        /// The index argument is ignored. The stub always closes one level, the most recent, while
        /// the kernel closes the local context with the given index, or the current one for -1.
        /// Closing here also forgets the standard mode.
        /// </summary>
        public void CloseLocalContext(int index = -1) { if (localContexts > 0) localContexts--; standardMode = null; }
        /// <summary>
        /// Only the last type given is kept. The kernel's local context keeps a list of standard
        /// modes, so for example vertex and edge selection can be active together there.
        /// </summary>
        public void ActivateStandardMode(OCTopAbs_ShapeEnum type) { standardMode = type; }
        public void SetAutomaticHilight(bool value) { automaticHilight = value; }
        public void SetAutoActivateSelection(bool value) { autoActivateSelection = value; }
    }
}
