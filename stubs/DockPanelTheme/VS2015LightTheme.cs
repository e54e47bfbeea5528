// Stands in for VS2015LightTheme of DockPanelSuite's theme package (DockPanelSuite.ThemeVS2015),
// which no registry serves. It takes over the Extender factories and Skin of the DockPanelSuite
// package's own internal DefaultTheme, whose factories are all set, except the pane tab strip,
// which DefaultTheme neither measures nor draws, and the auto-hide strip.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class VS2015LightTheme : ThemeBase
    {
        public VS2015LightTheme()
        {
            // DefaultTheme is internal to the package, so it is made through reflection.
            var type = typeof(ThemeBase).Assembly.GetType("WeifenLuo.WinFormsUI.Docking.DefaultTheme", true);
            var source = (ThemeBase)Activator.CreateInstance(type, true);
            foreach (var property in typeof(DockPanelExtender).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var factory = property.GetValue(source.Extender, null);
                if (factory != null && property.CanWrite)
                    property.SetValue(Extender, factory, null);
            }
            Skin = source.Skin;
            Extender.DockPaneStripFactory = new TabStripFactory();
            Extender.AutoHideStripFactory = new HiddenAutoHideStripFactory(source.Extender.AutoHideStripFactory);
        }

        /// <summary>
        /// The dock panel lays its auto-hide strip over the whole panel and lets the panes show
        /// through the strip's window region; Mono's windows ignore regions, so a shown strip
        /// covers the panes and takes their clicks. This theme shows no auto-hide tabs, so the
        /// strip stays hidden.
        /// </summary>
        private class HiddenAutoHideStripFactory : DockPanelExtender.IAutoHideStripFactory
        {
            private readonly DockPanelExtender.IAutoHideStripFactory factory;

            public HiddenAutoHideStripFactory(DockPanelExtender.IAutoHideStripFactory factory)
            {
                this.factory = factory;
            }

            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel)
            {
                var strip = factory.CreateAutoHideStrip(panel);
                strip.Visible = false;
                return strip;
            }
        }

        private class TabStripFactory : DockPanelExtender.IDockPaneStripFactory
        {
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane)
            {
                return new TabStrip(pane);
            }
        }

        /// <summary>
        /// The tabs of a pane's contents side by side, each as wide as its text; the active one is
        /// drawn light. A click on a tab makes its content active (DockPaneStripBase).
        /// </summary>
        private class TabStrip : DockPaneStripBase
        {
            public TabStrip(DockPane pane) : base(pane)
            {
            }

            protected override int MeasureHeight()
            {
                return Font.Height + 8;
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                int x = 0;
                foreach (var t in Tabs)
                {
                    int width = TextRenderer.MeasureText(t.Content.DockHandler.TabText, Font).Width + 12;
                    if (t.Content == tab.Content)
                        return new Rectangle(x, 0, width, Height);
                    x += width;
                }
                return Rectangle.Empty;
            }

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                    if (GetTabBounds(Tabs[i]).Contains(point))
                        return i;
                return -1;
            }

            protected override void EnsureTabVisible(IDockContent content)
            {
            }

            public override GraphicsPath GetOutline(int index)
            {
                return new GraphicsPath();
            }

            protected override void OnRefreshChanges()
            {
                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                foreach (var tab in Tabs)
                {
                    var bounds = GetTabBounds(tab);
                    e.Graphics.FillRectangle(tab.Content == DockPane.ActiveContent ? SystemBrushes.Window : SystemBrushes.Control, bounds);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, Font, bounds, SystemColors.ControlText);
                }
            }
        }
    }
}
