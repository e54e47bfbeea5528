/*
 * Manages dockable tool panels and a central main area on a DockPanel, and saves and restores
 * their layout. AddDockPanel wraps a control in a PersistDockContent recorded under a persist ID.
 * SaveDockConfigToFile writes that ID for each content, and LoadPanelsFromConfig maps each saved
 * ID back to the registered content, so panels must be added before a layout is loaded. The main
 * area is a fill Panel kept at child index 0 of the dock panel, and SetMainPanel places the
 * current main control in it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace SOLSAREL.AppFrameWork
{

    internal class PersistDockContent : DockContent
    {
        /// <summary>
        /// GetPersistString returns this value, which the docking library writes to the layout file
        /// to identify the content.
        /// </summary>
        string persist;

        public PersistDockContent()
        {
        }

        protected override string GetPersistString()
        {
            return persist;
        }

        public string PersisString
        {
            get
            {
                return persist;
            }
            set
            {
                persist = value;
            }
        }

    }

    public sealed class PersistDockMgr
    {
        DockPanel dockPanel;
        Panel mainPanelHolder;

        public DockPanel DockPanel { get { return dockPanel; } }
        public Panel MainPanel { get { return mainPanelHolder; } }

        /// <summary>
        /// Static, so all managers share one theme instance, created on first use.
        /// </summary>
        static ThemeBase theme;

        private class PanelInfo
        {
            public DockContent Content;
            public string Persist;
            public Control Control;
        }

        /// <summary>
        /// Keyed by persist ID; DeserializeDockContent reads this table when a layout is loaded.
        /// </summary>
        Dictionary<string, PanelInfo> panels = new Dictionary<string, PanelInfo>();

        public PersistDockMgr()
        {
            dockPanel = new DockPanel();
            dockPanel.Dock = DockStyle.Fill;
            dockPanel.Theme = GetTheme();
        }

        public DockContent FindContent(Control control)
        {
            // Controls are matched by reference. A control never added through AddDockPanel gives
            // null, and the panel methods below then do nothing.
            var pi = panels.Values.Where(i => i.Control == control).FirstOrDefault();
            if (pi!=null)
            {
                return pi.Content;
            }
            return null;
        }

        public void SetPanelCaption(Control control, string text)
        {
            var ct = FindContent(control);
            if (ct != null)
            {
                ct.Text = text;
            }
        }

        public void ShowPanel(Control control)
        {
            var ct = FindContent(control);
            if (ct != null)
            {
                ct.Show();
            }
        }

        public T GetControlByID<T>(string persistID) where T : Control
        {
            // An unknown ID throws KeyNotFoundException, and a control of another type gives null.
            return panels[persistID].Control as T;
        }

        public void BringPanelToFront(Control control)
        {
            var ct = FindContent(control);
            if (ct != null)
            {
                ct.Activate();
                ct.BringToFront();
                ct.Visible = true;
            }

        }

        public void HidePanel(Control control)
        {
            var ct = FindContent(control);
            if (ct != null)
            {
                ct.Hide();
            }
        }

        public void LoadDefault()
        {
            var idx = 0;
            foreach (var panel in panels)
            {
                // Panels alternate sides in the dictionary's enumeration order: with three panels,
                // the first and third dock left and the second docks right.
                var state = idx % 2 == 0 ? DockState.DockLeft : DockState.DockRight;
                panel.Value.Content.Show(dockPanel, state);
                idx++;
            }
        }

        public void EnsureMainPanelHolder()
        {
            if (mainPanelHolder == null)
            {
                mainPanelHolder = new Panel();
                mainPanelHolder.Dock = DockStyle.Fill;
                dockPanel.Controls.Add(mainPanelHolder);
                // Index 0 puts the holder at the front of the dock panel's z-order. The
                // DocumentDragged handler puts it back there after each document drag.
                dockPanel.Controls.SetChildIndex(mainPanelHolder, 0);
                dockPanel.DocumentDragged += DockPanel_DocumentDragged;
            }
        }

        private void DockPanel_DocumentDragged(object sender, EventArgs e)
        {
            if (mainPanelHolder != null)
            {
                dockPanel.Controls.SetChildIndex(mainPanelHolder, 0);
            }
        }

        public void LoadPanelsFromConfig(string filename)
        {
            dockPanel.LoadFromXml(filename, new DeserializeDockContent(DeserializeDockContent));
        }

        private IDockContent DeserializeDockContent(string persistString)
        {
            if (panels.ContainsKey(persistString))
            {
                return panels[persistString].Content;
            }
            // A saved ID with no registered panel returns null, so that entry of the layout gets
            // no content.
            return null;
        }

        public static string GetConfigFile(int version, string type)
        {
            var assDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // For version 3 and type "Main" this gives LayOutMain.3.xml in the folder of the
            // executing assembly.
            var filename = string.Format("LayOut{0}.{1}.xml", type, version);
            return Path.Combine(assDir, filename);
        }

        public Control AddDockPanel(Control ctrl, string caption, string persistID, bool closeButtonVisible = false, Icon icon = null ,DockAreas areas = DockAreas.DockLeft | DockAreas.DockRight)
        {
            var content = MakeDockContent(ctrl, caption, persistID, closeButtonVisible, icon , areas);
            var pi = new PanelInfo()
            {
                Content = content,
                Persist = persistID,
                Control = ctrl,
            };
            // Dictionary.Add throws ArgumentException if the persist ID is already registered.
            panels.Add(pi.Persist, pi);
            return ctrl; 
        }

        private DockContent MakeDockContent(Control ctrl, string caption, string persistID, bool closeButtonVisible = false, Icon icon = null, DockAreas areas = DockAreas.DockLeft | DockAreas.DockRight)
        {
            var p = new PersistDockContent()
            {
                PersisString = persistID,
            };
            // The control fills its content. The minimize box and taskbar entry are turned off,
            // and the user may redock the content within the given areas.
            ctrl.Dock = DockStyle.Fill;
            if (icon!=null)
            {
                p.Icon = icon;
            }
            p.Text = caption;
            p.Controls.Add(ctrl);
            p.CloseButtonVisible = closeButtonVisible;
            p.MinimizeBox = false;
            p.ShowInTaskbar = false;
            p.AllowEndUserDocking = true;
            p.DockAreas = areas;
            return p;
        }

        public void SaveDockConfigToFile(string filename)
        {
            if (dockPanel != null)
            {
                dockPanel.SaveAsXml(filename);
            }
        }

        public void SetMainPanel(Control panel)
        {
            if (mainPanelHolder == null)
            {
                EnsureMainPanelHolder();
            }
            // A panel is added only once; later calls just move it to index 0 so it is in front of
            // the other main panels.
            if (!mainPanelHolder.Contains(panel))
            {
                panel.Dock = DockStyle.Fill;
                mainPanelHolder.Controls.Add(panel);
            }
            mainPanelHolder.Controls.SetChildIndex(panel, 0);
        }

        private static ThemeBase GetTheme()
        {
            if (theme == null)
            {
                theme = new VS2015LightTheme();
                theme.Measures.DockPadding = 0;
            }
            return theme;
        }
    }
}
