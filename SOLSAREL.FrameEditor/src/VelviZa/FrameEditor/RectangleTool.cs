/*
 * Draws a rectangle aligned to the grid's local 2D axes and adds its four edges and vertices to
 * the document. The first click fixes FirstPoint. Mouse moves then preview the rectangle out to
 * the cursor and keep Width and Height current, and GetInput exposes these as the input text. A
 * second click only freezes the preview. The document changes only when a "width, height" text is
 * submitted, which rebuilds the rectangle from FirstPoint, adds it as one batch and resets.
 * MyPosition decides whether FirstPoint is a corner or the center, and submitting empty text,
 * closing or deactivating resets all state.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using SOLSAREL.ModelView;
using System;
using SOLSAREL.AppFrameWork;
using VelviZa.FrameEditor.Tools;

namespace VelviZa.FrameEditor
{
    /// <summary>
    /// base tool for creating a rectangle
    /// </summary>
    public class RectangleTool : FETool
    {
        public enum RectPosition { Corner, Center }

        /// <summary>
        /// Set by subclasses in their constructors; Center makes FirstPoint the middle and derives
        /// the corner from it.
        /// </summary>
        protected RectPosition MyPosition = RectPosition.Corner;

        OCgp_Pnt FirstPoint;
        OCgp_Pnt SecondPoint;
        /// <summary>
        /// Signed sizes in grid units of the last rectangle built; negative when the second point
        /// lies left of or below the corner.
        /// </summary>
        double Width, Height;
        /// <summary>
        /// Last cursor point handled by the move preview; used to skip redraws when the cursor has
        /// moved by no more than 1e-3.
        /// </summary>
        OCgp_Pnt SelectedPoint;

        public RectangleTool(IViewToolContext editor) : base(editor)
        {
            ToolCategory.PanelName = "Rectangle";
            ToolCategory.TabName = CategoryNames.Geometry;
            ToolCategory.ImageIndex = SOLSAREL.AppFrameWork.ImageIndices.CategoryRectangleTool;
        }

        public override bool UseDefaultPanel() => true;

        public override string GetHint()
        {
            if (FirstPoint is null) return null;

            return TR.Translate(" enter: Width, Heigh abd press return");
        }

        public override string GetInput()
        {
            if (FirstPoint is null) return "";
            // Rounds to whole numbers for display, so a width of 12.6 shows as 13, and submitting
            // that text uses the rounded values.
            return $"{Math.Round(Width, 0)} , {Math.Round(Height, 0)}";
        }

        public override void InputChange(string text)
        {
            if (FirstPoint is null)
                return;

            GetWire(text);
        }

        public override bool SetInput(string text)
        {
            // Empty input cancels the current rectangle.
            if (string.IsNullOrEmpty(text))
            {
                Reset();
                return true;
            }

            var wire = GetWire(text);
            // Text that does not give a non-degenerate rectangle returns false without changing
            // the document.
            if (wire is null)
                return false;

            Apply(wire);
            return true;
        }

        private OCTopoDS_Wire GetWire(string widthHeightText)
        {
            if (FirstPoint is null) return null;
            // Exactly two numbers are needed; any other count gives null.
            var parsed = ParseToDoubles(widthHeightText);
            if (parsed.Length == 2)
            {
                return UpdateRectangle(parsed[0], parsed[1]);
            }
            return null;
        }

        private OCTopoDS_Wire UpdateRectangle(double w, double h)
        {
            // A zero width or height would give a degenerate rectangle, so nothing is built.
            if (null == FirstPoint || w.IsZero() || h.IsZero())
                return null;

            var firstCorner = FirstPoint;
            // In center mode, a center at local (5,5) with w 4 and h 2 gives corner (3,4), and the
            // rectangle spans 3..7 by 4..6.
            if (MyPosition == RectPosition.Center)
            {
                firstCorner = GetCorner(FirstPoint, w, h);
            }

            var wire = MakeWire(firstCorner, w, h);
            if (wire != null)
            {
                // Width and Height are stored only when a wire was built, so a rejected input
                // keeps the previous values.
                Width = w;
                Height = h;
                RemoveAllVisuals();
                RootVisuals.AddWire(wire, DefaultAspects.GreenColor, DefaultAspects.HoverLineWidth,
                    DefaultAspects.TypeOfHoverWire);
                RootVisuals.Show();
                RaiseOptionChanged();
            }
            return wire;
        }

        public override void OnMouseListenerClose()
        {
            Reset();
            base.OnMouseListenerClose();
        }

        public override void OnMouseListenerDeactivate()
        {
            Reset();
            base.OnMouseListenerDeactivate();
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            // If GetPoint yields null, FirstPoint stays null and the tool remains in this step.
            if (null == FirstPoint)
            {
                RemoveAllVisuals();
                FirstPoint = GetPoint(param);
                SelectedPoint = null;
            }
            else
            {
                // The second click only fixes the preview; SetInput still performs the add.
                if (null == SecondPoint)
                {
                    var sec = GetPoint(param);
                    if (null != sec)
                    {
                        var wire = MakeWire(FirstPoint, sec);
                        if (wire != null)
                        {
                            RemoveAllVisuals();
                            ShowWire(wire);
                            RootVisuals.Show();
                            SecondPoint = sec;
                        }
                    }
                }
            }
        }

        private void ShowWire(OCTopoDS_Wire wire)
        {
            RootVisuals.AddWire(wire, DefaultAspects.GreenColor, DefaultAspects.HoverLineWidth,
                DefaultAspects.TypeOfHoverWire);
        }

        /// <summary>
        /// The wire's edges and vertices go into one BatchCommand run through CommandManager.
        /// Afterwards, state is cleared and listeners are notified so the input and hint return to
        /// their first-step values.
        /// </summary>
        private void Apply(OCTopoDS_Wire wire)
        {
            var cmd = new BatchCommand { Description = "Add rectangle" };
            cmd.AddCommandRange(MakeAddShapesCmd(wire.Edges()));
            cmd.AddCommandRange(MakeAddShapesCmd(wire.Vertices()));
            CommandManager.ExecuteCommand(cmd, false);
            Reset();
            RaiseOptionChanged();
        }

        void Reset()
        {
            FirstPoint = null;
            SelectedPoint = null;
            SecondPoint = null;
            Width = 0;
            Height = 0;
            RemoveAllVisuals();
        }

        OCTopoDS_Wire MoveToCenter(OCgp_Pnt corner, OCgp_Pnt mid, OCTopoDS_Wire wire)
        {
            var trf = new OCgp_Trsf();
            trf.SetTranslation(mid, corner);
            return wire.Located(new OCTopLoc_Location(trf)).AsWire();
        }

        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);
            // Before the first point is set, a blue marker follows the cursor.
            if (null == FirstPoint)
            {
                var mid = GetPoint(param);
                if (null != mid)
                {
                    if (SetSelectedPoint(mid) == false)
                        return;
                    var aspect = DefaultAspects.BlueAspect;
                    RemoveAllVisuals();
                    RootVisuals.AddPoint(mid, aspect).SetSelectionMode(-1);
                    RootVisuals.Show();
                }
            }
            else
            {
                // Between the first and second click, a red marker and the rectangle out to the
                // cursor are drawn; MakeWire also updates Width and Height, so the input text
                // tracks the mouse.
                if (null == SecondPoint)
                {
                    var sec = GetPoint(param);
                    if (null != sec)
                    {
                        if (SetSelectedPoint(sec) == false)
                            return;
                        var aspect = DefaultAspects.RedAspect;
                        var wire = MakeWire(FirstPoint, sec);
                        if (wire != null)
                        {
                            RemoveAllVisuals();
                            RootVisuals.AddPoint(sec, aspect).SetSelectionMode(-1);
                            ShowWire(wire);
                            RootVisuals.Show();
                        }
                    }
                }
            }
        }

        bool SetSelectedPoint(OCgp_Pnt point)
        {
            // Records the point and returns true only when no point is recorded yet or the new one
            // differs from it by more than 1e-3.
            var res = SelectedPoint == null || point.IsEqual(SelectedPoint, 1e-3) == false;
            if (res)
                SelectedPoint = point;
            return res;
        }

        OCgp_Pnt GetCorner(OCgp_Pnt mid, double w, double h)
        {
            // The corner lies half the width left of the middle and half the height below it, in
            // grid coordinates.
            var mp = Grid.ToLocal(mid);
            var x = mp.X() - 0.5 * w;
            var y = mp.Y() - 0.5 * h;
            return Grid.ToGlobal(x, y);
        }

        OCgp_Pnt GetCorner(OCgp_Pnt mid, OCgp_Pnt second)
        {
            // Mirrors the second point through the middle: middle (0,0) and second (3,2) give dx
            // 6, dy 4 and corner (-3,-2), so the rectangle is centred on the middle; coincident
            // points give null.
            if (mid.IsEqual(second, 1e-3))
                return null;
            var mp = Grid.ToLocal(mid);
            var sp = Grid.ToLocal(second);
            var dx = 2 * (sp.X() - mp.X());
            var dy = 2 * (sp.Y() - mp.Y());
            var p2d = new OCgp_Pnt2d(sp.X() - dx, sp.Y() - dy);
            return Grid.ToGlobal(p2d);
        }

        private OCTopoDS_Wire MakeWire(OCgp_Pnt first, OCgp_Pnt second)
        {
            // Coincident points give no rectangle. In center mode, first is replaced by the
            // mirrored corner before the sizes are measured, so with the example above Width is
            // 3-(-3)=6 and Height is 4.
            if (first.IsEqual(second, 1e-3))
                return null;
            if (MyPosition == RectPosition.Center)
            {
                first = GetCorner(first, second);
            }
            var fp = Grid.ToLocal(first);
            var sp = Grid.ToLocal(second);
            Width = sp.X() - fp.X();
            Height = sp.Y() - fp.Y();
            var res = MakeWire(first, Width, Height);
            if (null != res)
            {
                RaiseOptionChanged();
            }
            return res;
        }

        protected OCTopoDS_Wire MakeWire(OCgp_Pnt corner, double width, double height)
        {
            // Builds the closed loop corner, (x, y+height), opposite corner, (x+width, y) and back
            // to the corner; negative sizes just place the corners on the other side.
            if (null == corner || width.IsZero() || height.IsZero())
                return null;
            var corner2d = Grid.ToLocal(corner);
            var x = corner2d.X();
            var y = corner2d.Y();
            var w = x + width;
            var h = y + height;

            var p1 = Grid.ToGlobal(new OCgp_Pnt2d(x, y));
            var p2 = Grid.ToGlobal(new OCgp_Pnt2d(x, h));
            var p3 = Grid.ToGlobal(new OCgp_Pnt2d(w, h));
            var p4 = Grid.ToGlobal(new OCgp_Pnt2d(w, y));
            var builder = new OCBRepBuilderAPI_MakeWire();
            builder.Add(FEToolBase.MakeEdge(p1, p2));
            builder.Add(FEToolBase.MakeEdge(p2, p3));
            builder.Add(FEToolBase.MakeEdge(p3, p4));
            builder.Add(FEToolBase.MakeEdge(p4, p1));
            var rect = builder.Wire();
            return rect;
        }
    }
}
