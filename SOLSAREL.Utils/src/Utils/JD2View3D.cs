/*
 * A 3D view with fixed start-up settings: isometric orientation, no grid, gradient background or
 * trihedron, and it fills its parent. A small context-menu panel is pinned to its top-right corner
 * and kept there on resize. The optional background image is read from a file beside the executing
 * assembly, and Ctrl+E swaps in another file from the same place.
 */
using System;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Controls;
using System.Windows.Forms;
using BELTETRA.OCDotNet;

namespace SOLSAREL.Utils
{
    public class JD2View3D : View3D
    {
        _3DViewContextMenu ctmenu;

        public JD2View3D()
            : this(false, false, true, true, true)
        {
            InitJD2View();
        }

        public JD2View3D(bool enableAutoSelection, bool enableAutoHiLight)
            : this(enableAutoSelection, enableAutoHiLight, true, true, true)
        {
            InitJD2View();
        }

        public JD2View3D(bool enableAutoSelection, bool enableAutoHighLight, bool enableTexture, bool allowrotating, bool backGroundImage) 
            : base(enableAutoSelection, enableAutoHighLight, enableTexture, allowrotating)
        {
            InitJD2View();

            GridVisible = false;
            HasGradientBackGround = false;
            Dock = DockStyle.Fill;
            TriedronVisible = false;

            // The background is loaded only when both enableTexture and backGroundImage are true.
            if (enableTexture & backGroundImage)
                LoadBKImage("solsarel.bmp");
            ctmenu = new _3DViewContextMenu(this)
            {
                BorderStyle = BorderStyle.None,
                Anchor =  AnchorStyles.None
            };
            // This is set only after ctmenu exists, because the property reads and writes the
            // menu.
            ShowViewToGridButton = false;
            Controls.Add(ctmenu);

            SetBoxPosition();
        }

        private void InitJD2View()
        {
            IsoMetric = OCV3d_TypeOfOrientation.V3d_XposYposZpos;

            SetIsometricView();
        }

        public bool ShowViewToGridButton
        {
            get { return ctmenu.ShowViewToGridButton; }
            set { ctmenu.ShowViewToGridButton = value; }
        }

        public void LoadBKImage(string name)
        {
            // The file is looked up next to the executing assembly; if it is missing, the current
            // background stays.
            string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().Location), name);
            if (System.IO.File.Exists(path))
                base.SetBackgroundImage(path, OCAspect_FillMethod.Aspect_FM_STRETCH);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SetBoxPosition();
        }

        private void SetBoxPosition()
        {
            // A resize may arrive before the menu is created, so a null menu is skipped.
            if (ctmenu != null)
            {
                ctmenu.Width = 150;
                ctmenu.Height = 85;
                // The panel is 150 by 85 at Left = Width − 150, so in an 800-pixel-wide view it
                // starts at x 650.
                ctmenu.Left = this.Width - ctmenu.Width;
                ctmenu.Top = 0;
            }
        }
        public bool ButtonPanelVisisble
        {
            get => ctmenu.Visible;
            set => ctmenu.Visible = value;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Ctrl+E loads BKResource.bin as the background and redraws. The background stays as
            // it is if that file is absent.
            if (e.Control && e.KeyCode == Keys.E)
            {
                SetBKResource();
            }
        }


        private void SetBKResource()
        {
            LoadBKImage("BKResource.bin");
            UpdateView();
        }

    }
}
