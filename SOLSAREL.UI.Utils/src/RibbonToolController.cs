/*
 * Adds buttons, check boxes and hosted controls to a ribbon under a tab name and a panel name.
 * GetPanel creates the tab and the panel on first use. The controller keeps the tabs it created in
 * its own list, and its enabling, showing, hiding, activating and removing methods act on that
 * list only. Name lookups search just this controller's tabs, so two controllers asking for the
 * same tab name each get a separate tab.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// Puts one view's buttons and boxes on the application ribbon. The tabs it makes are its own:
    /// it shows, hides, enables and removes only those, so every view keeps its tabs apart even
    /// when they bear the same names as another view's.
    /// </summary>
    public class RibbonToolController
    {
        private readonly Ribbon ribbon;
        /// <summary>
        /// Tabs made by this controller, in creation order; the first one is what SetActiveTab
        /// selects.
        /// </summary>
        private readonly List<RibbonTab> tabs = new List<RibbonTab>();

        public RibbonToolController(Ribbon ribbon, ImageList images)
        {
            this.ribbon = ribbon;
            Images = images;
        }

        public ImageList Images { get; }

        /// <summary>
        /// With a drop-down parent name the button goes into the drop-down of the panel's button of
        /// that name, which is made (with this button's image) when missing.
        /// </summary>
        public RibbonButton AddButton(string name, string tabName, string panelName, Image image, Action action, string dropDownParentName = null)
        {
            // The name is reused as tool tip text.
            var button = new RibbonButton { Text = name, Image = image, ToolTip = name };
            if (action != null)
                button.Click += (s, e) => action();
            var panel = GetPanel(tabName, panelName);
            if (string.IsNullOrEmpty(dropDownParentName))
            {
                panel.Items.Add(button);
                return button;
            }
            // The parent is matched by text among the panel's top-level buttons, so later buttons
            // with the same parent name gather in one drop-down.
            var parent = panel.Items.OfType<RibbonButton>().FirstOrDefault(b => b.Text == dropDownParentName);
            if (parent == null)
            {
                // A parent made here gets no click action of its own.
                parent = new RibbonButton { Text = dropDownParentName, Image = image };
                panel.Items.Add(parent);
            }
            parent.DropDownItems.Add(button);
            return button;
        }

        public UnitTextBox AddUnitTextBox(string name, string tabName, string panelName, int fixedLeft, int width, Action changed)
        {
            // The box reaches the ribbon wrapped in a RibbonHost by AddHostControl.
            var box = new UnitTextBox { LabelText = name, FixedLeft = fixedLeft, Width = width };
            if (changed != null)
                box.ValueChanged += changed;
            AddHostControl(tabName, panelName, box);
            return box;
        }

        public RibbonCheckBox AddCheckBox(string name, string tabName, string panelName)
        {
            var checkBox = new RibbonCheckBox { Text = name };
            GetPanel(tabName, panelName).Items.Add(checkBox);
            return checkBox;
        }

        public void AddHostControl(string tabName, string panelName, Control control)
        {
            GetPanel(tabName, panelName).Items.Add(new RibbonHost { HostedControl = control });
        }

        public void Enable(bool enable)
        {
            // Sets Enabled on every top-level item of every panel in this controller's tabs.
            foreach (var item in tabs.SelectMany(t => t.Panels).SelectMany(p => p.Items))
                item.Enabled = enable;
        }

        /// <summary>
        /// Selects this controller's first tab.
        /// </summary>
        public void SetActiveTab()
        {
            if (tabs.Count > 0)
                ribbon.ActiveTab = tabs[0];
        }

        public void ShowTabs()
        {
            SetTabsVisible(true);
        }

        public void HideTabs()
        {
            SetTabsVisible(false);
        }

        public void RemoveAllTabs()
        {
            // Updating is suspended around the loop and resumed once after it.
            ribbon.SuspendUpdating();
            foreach (var tab in tabs)
                ribbon.Tabs.Remove(tab);
            // The list is cleared so that later Add calls make fresh tabs instead of finding
            // removed ones.
            tabs.Clear();
            ribbon.ResumeUpdating();
        }

        private void SetTabsVisible(bool visible)
        {
            ribbon.SuspendUpdating();
            foreach (var tab in tabs)
                tab.Visible = visible;
            ribbon.ResumeUpdating();
        }

        private RibbonPanel GetPanel(string tabName, string panelName)
        {
            // Only this controller's tabs are searched, not the ribbon's, which keeps same-named
            // tabs of different controllers apart.
            var tab = tabs.FirstOrDefault(t => t.Text == tabName);
            if (tab == null)
            {
                // A new tab is both remembered here and appended to the ribbon.
                tab = new RibbonTab { Text = tabName };
                tabs.Add(tab);
                ribbon.Tabs.Add(tab);
            }
            var panel = tab.Panels.FirstOrDefault(p => p.Text == panelName);
            if (panel == null)
            {
                panel = new RibbonPanel { Text = panelName };
                tab.Panels.Add(panel);
            }
            return panel;
        }
    }
}
