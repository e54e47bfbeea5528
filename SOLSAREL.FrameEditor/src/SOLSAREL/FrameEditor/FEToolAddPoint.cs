/*
 * Places a single point in the model, chosen either by picking in the view or by typing
 * coordinates, and adds it as a vertex. Clicking Select Point arms picking: while it is armed,
 * mouse moves update a blue ring preview and the XYZ input, and a click fixes the point and
 * disarms picking. Typed edits go through the same SetPoint path, and Apply turns the previewed
 * point into a vertex and clears the preview.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using VelviZa.FrameEditor;
using VelviZa.FrameEditor.Tools;
using System;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using BELTETRA.OCDotNet;

namespace SOLSAREL.FrameEditor
{
    class FEToolAddPoint : FETool
    {

        /// <summary>
        /// Holds the current candidate point; Apply is enabled only while its Point is non-null.
        /// </summary>
        VisualPoint visualPoint;

        System.Windows.Forms.Button buttonSelectPoint;
        CtrlXYZInput pointInputCtrl;
        System.Windows.Forms.Button buttonApply;
        /// <summary>
        /// True between a Select Point click and the next view click; only then do mouse moves and
        /// clicks change the point.
        /// </summary>
        private bool isSelecting;

        public FEToolAddPoint(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Add Point");
            Id = "FEToolAddPoint";
            ImageIndex = ImageIndices.PointRelativeTool;
            ToolCategory.PanelName = "Points";
            ToolCategory.TabName = CategoryNames.Geometry;
            ToolCategory.ImageIndex = ImageIndices.CategoryPointTool;

            visualPoint = new VisualPoint(ASPECT_RING_BLUE, RootVisuals);
            MakeEditor();
        }

        private void MakeEditor()
        {
            MakeToolPanel(AppContext.Images);
            buttonSelectPoint = UiBuilder.AddButton("Select Point", SelectPointClick, ImageIndices.SelectPoint1);
            pointInputCtrl = UiBuilder.AddControl(new CtrlXYZInput(), 30);
            buttonApply = UiBuilder.AddButton("Apply", Apply, ImageIndices.Apply);

            pointInputCtrl.Changed += (CtrlXYZInput panel) =>
            {
                SetPoint(panel.GetPoint());
            };

        }

        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            // Each activation starts with no candidate point and picking disarmed.
            visualPoint.Point = null;
            isSelecting = false;
            UpdateButtonState();
        }

        public override void OnMouseListenerDeactivate()
        {
            base.OnMouseListenerDeactivate();
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            if (isSelecting)
            {
                SetPoint(GetPoint(param));
                isSelecting = false;
                UpdateButtonState();
            }

        }

        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);

            if (isSelecting)
            {
                SetPoint(GetPoint(param));
            }
        }


        /// <summary>
        /// Both picking and typed input come through here. The preview is updated first, then the
        /// point is copied into the XYZ control unless the control already holds an equal point,
        /// which is the case when the control's own Changed handler made the call.
        /// </summary>
        void SetPoint(OCgp_Pnt pnt)
        {
            visualPoint.Point = pnt;


            if (!pointInputCtrl.GetPoint().SamePoint(pnt))
            {
                pointInputCtrl.SetPoint(pnt);
            }

            UpdateButtonState();
        }

        private void UpdateButtonState()
        {
            this.buttonApply.Enabled = visualPoint.Point != null;
            // The select button shows its icon only while picking is armed, so the icon marks the
            // armed state.
            this.buttonSelectPoint.Image = isSelecting ? GetAppImage(ImageIndices.SelectPoint1) : null;
        }

        void Apply()
        {
            var pnt = visualPoint.Point;
            if (pnt == null) return;

            var vertex = TopoCast.ToVertex(pnt);
            var cmd = MakeAddShapeCmd(vertex);
            ExecuteCommand(cmd);

            // Clearing the point after the command disables Apply until a new point is chosen.
            visualPoint.Point = null;
            UpdateButtonState();

        }



        private void SelectPointClick()
        {
            this.isSelecting = true;
            UpdateButtonState();
        }


    }
}
