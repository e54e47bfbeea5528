// Stands in for the open-source WinForms ribbon control (System.Windows.Forms.Ribbon, "Office
// Ribbon"), which no registry serves: a small working ribbon built from plain WinForms controls.
// Tabs are tab pages, panels are group boxes and items are buttons, check boxes or hosted controls.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms
{
    /// <summary>
    /// RibbonTheme and RibbonOrbStyle each have a single value here, while the library's enums
    /// offer several themes and orb styles.
    /// </summary>
    public enum RibbonTheme { Office2010_Blue }

    public enum RibbonOrbStyle { Office_2013 }

    public class Ribbon : Control
    {
        readonly TabControl tabControl = new TabControl { Dock = DockStyle.Fill };
        int suspended;

        public Ribbon()
        {
            Tabs = new RibbonCollection<RibbonTab>(t => t.Owner = this, Rebuild);
            Dock = DockStyle.Top;
            Height = 122;
            Controls.Add(tabControl);
        }

        public RibbonCollection<RibbonTab> Tabs { get; }
        /// <summary>
        /// ThemeColor, OrbStyle, CaptionBarVisible, Minimized and OrbVisible are only stored and
        /// change nothing on screen, unlike the library's ribbon, which draws and collapses by
        /// them.
        /// </summary>
        public RibbonTheme ThemeColor { get; set; }
        public RibbonOrbStyle OrbStyle { get; set; }
        public bool CaptionBarVisible { get; set; }
        public bool Minimized { get; set; }
        public bool OrbVisible { get; set; }
        /// <summary>
        /// The orb drop-down and the quick access toolbar are created but never shown. Items added
        /// to them, and the orb's BorderRoundness, have no visible effect, unlike the library,
        /// which draws both.
        /// </summary>
        public RibbonOrbDropDown OrbDropDown { get; } = new RibbonOrbDropDown();
        public RibbonQuickAccessToolbar QuickAccessToolbar { get; } = new RibbonQuickAccessToolbar();

        public Font RibbonTabFont
        {
            get => tabControl.Font;
            set => tabControl.Font = value;
        }

        public RibbonTab ActiveTab
        {
            get => Tabs.FirstOrDefault(t => t.Page == tabControl.SelectedTab);
            set
            {
                if (value != null && tabControl.TabPages.Contains(value.Page))
                    tabControl.SelectedTab = value.Page;
            }
        }

        /// <summary>
        /// Tab and panel changes are laid out once, at the matching ResumeUpdating.
        /// </summary>
        public void SuspendUpdating()
        {
            suspended++;
        }

        public void ResumeUpdating()
        {
            if (suspended > 0 && --suspended == 0)
                Rebuild();
        }

        internal void Rebuild()
        {
            if (suspended > 0)
                return;
            var active = ActiveTab;
            tabControl.SuspendLayout();
            tabControl.TabPages.Clear();
            foreach (var tab in Tabs.Where(t => t.Visible))
            {
                tab.Layout();
                tabControl.TabPages.Add(tab.Page);
            }
            ActiveTab = active;
            tabControl.ResumeLayout();
        }
    }

    /// <summary>
    /// A collection that tells its owner when items come and go.
    /// </summary>
    public class RibbonCollection<T> : Collection<T>
    {
        readonly Action<T> adopt;
        readonly Action changed;

        internal RibbonCollection(Action<T> adopt, Action changed)
        {
            this.adopt = adopt;
            this.changed = changed;
        }

        protected override void InsertItem(int index, T item)
        {
            adopt(item);
            base.InsertItem(index, item);
            changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            changed();
        }
    }

    public class RibbonTab
    {
        bool visible = true;
        readonly FlowLayoutPanel flow = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };

        public RibbonTab()
        {
            Panels = new RibbonCollection<RibbonPanel>(p => p.Tab = this, () => Owner?.Rebuild());
            Page.Controls.Add(flow);
        }

        internal Ribbon Owner { get; set; }
        public RibbonCollection<RibbonPanel> Panels { get; }
        internal TabPage Page { get; } = new TabPage();

        public string Text
        {
            get => Page.Text;
            set => Page.Text = value;
        }

        public bool Visible
        {
            get => visible;
            set
            {
                if (visible == value)
                    return;
                visible = value;
                Owner?.Rebuild();
            }
        }

        internal void Layout()
        {
            flow.SuspendLayout();
            flow.Controls.Clear();
            foreach (var panel in Panels)
            {
                panel.Layout();
                flow.Controls.Add(panel.Box);
            }
            flow.ResumeLayout();
        }
    }

    public class RibbonPanel
    {
        const int ItemsHeight = 70;

        public RibbonPanel()
        {
            Items = new RibbonCollection<RibbonItem>(i => i.Panel = this, () => Tab?.Owner?.Rebuild());
        }

        internal RibbonTab Tab { get; set; }
        public RibbonCollection<RibbonItem> Items { get; }
        internal GroupBox Box { get; } = new GroupBox();

        public string Text
        {
            get => Box.Text;
            set => Box.Text = value;
        }

        /// <summary>
        /// Visible items are placed top-down in columns of ItemsHeight, so small controls stack
        /// and large buttons stand side by side.
        /// </summary>
        internal void Layout()
        {
            Box.SuspendLayout();
            Box.Controls.Clear();
            int x = 4, y = 16, columnWidth = 0;
            foreach (var control in Items.Where(i => i.Visible).Select(i => i.Control))
            {
                if (y > 16 && y + control.Height > 16 + ItemsHeight)
                {
                    x += columnWidth + 3;
                    y = 16;
                    columnWidth = 0;
                }
                control.Location = new Point(x, y);
                Box.Controls.Add(control);
                y += control.Height + 2;
                columnWidth = Math.Max(columnWidth, control.Width);
            }
            Box.Size = new Size(Math.Max(x + columnWidth + 4, TextRenderer.MeasureText(Text ?? "", Box.Font).Width + 12), ItemsHeight + 22);
            Box.ResumeLayout();
        }
    }

    public abstract class RibbonItem
    {
        static readonly ToolTip toolTips = new ToolTip();
        bool visible = true;
        string toolTip;
        Control control;

        public event EventHandler Click;

        internal RibbonPanel Panel { get; set; }
        internal RibbonDropDown DropDown { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The drop-down an item sits in, else the ribbon that shows its panel.
        /// </summary>
        public Control Canvas => (Control)DropDown ?? Panel?.Tab?.Owner;

        internal Control Control => control ?? (control = MakeControl());

        protected abstract Control MakeControl();

        public string Text
        {
            get => Control.Text;
            set => Control.Text = value;
        }

        public bool Enabled
        {
            get => Control.Enabled;
            set => Control.Enabled = value;
        }

        public bool Visible
        {
            get => visible;
            set
            {
                if (visible == value)
                    return;
                visible = value;
                if (Panel?.Tab?.Owner != null)
                    Panel.Tab.Owner.Rebuild();
            }
        }

        public string ToolTip
        {
            get => toolTip;
            set
            {
                toolTip = value;
                toolTips.SetToolTip(Control, value);
            }
        }

        internal void PerformClick()
        {
            OnClick(EventArgs.Empty);
        }

        protected virtual void OnClick(EventArgs e)
        {
            Click?.Invoke(this, e);
        }
    }

    public class RibbonButton : RibbonItem
    {
        Image image, smallImage, largeImage;

        public RibbonButton()
        {
            DropDownItems = new RibbonCollection<RibbonItem>(i => i.DropDown = ItemsDropDown, () => { });
        }

        /// <summary>
        /// A button with drop-down items opens them below itself instead of raising Click.
        /// </summary>
        public RibbonCollection<RibbonItem> DropDownItems { get; }

        RibbonDropDown itemsDropDown;
        RibbonDropDown ItemsDropDown => itemsDropDown ?? (itemsDropDown = new RibbonDropDown { ParentItem = this });

        public Image Image
        {
            get => image;
            set { image = value; ShowImage(); }
        }

        public Image SmallImage
        {
            get => smallImage;
            set { smallImage = value; ShowImage(); }
        }

        public Image LargeImage
        {
            get => largeImage;
            set { largeImage = value; ShowImage(); }
        }

        void ShowImage()
        {
            ((Button)Control).Image = largeImage ?? image ?? smallImage;
        }

        protected override Control MakeControl()
        {
            var button = new Button
            {
                Size = new Size(80, ItemHeight),
                TextImageRelation = TextImageRelation.ImageAboveText,
                FlatStyle = FlatStyle.Flat,
            };
            button.FlatAppearance.BorderSize = 0;
            button.Click += (s, e) => OnClick(e);
            return button;
        }

        internal const int ItemHeight = 66;

        /// <summary>
        /// The drop-down opens whenever the button has items, unlike the library's RibbonButton,
        /// where the button's Style decides whether it drops down.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (DropDownItems.Count == 0)
            {
                base.OnClick(e);
                return;
            }
            var dropDown = ItemsDropDown;
            dropDown.Items.Clear();
            foreach (var item in DropDownItems.Where(i => i.Visible))
            {
                var image = (item as RibbonButton)?.Image;
                var menuItem = new ToolStripMenuItem(item.Text, image, (s, a) => item.PerformClick())
                {
                    Enabled = item.Enabled,
                    ToolTipText = item.ToolTip,
                };
                dropDown.Items.Add(menuItem);
            }
            dropDown.Show(Control, new Point(0, Control.Height));
        }
    }

    public class RibbonCheckBox : RibbonItem
    {
        public event EventHandler CheckBoxCheckChanged;

        public bool Checked
        {
            get => ((CheckBox)Control).Checked;
            set => ((CheckBox)Control).Checked = value;
        }

        protected override Control MakeControl()
        {
            var checkBox = new CheckBox { AutoSize = true };
            checkBox.CheckedChanged += (s, e) => CheckBoxCheckChanged?.Invoke(this, e);
            checkBox.Click += (s, e) => OnClick(e);
            return checkBox;
        }
    }

    /// <summary>
    /// Shows any control inside a ribbon panel.
    /// </summary>
    public class RibbonHost : RibbonItem
    {
        public Control HostedControl { get; set; }

        protected override Control MakeControl()
        {
            return HostedControl ?? new Control();
        }
    }

    public class RibbonDropDown : ToolStripDropDown
    {
        public RibbonItem ParentItem { get; internal set; }
    }

    public class RibbonOrbDropDown : RibbonDropDown
    {
        public int BorderRoundness { get; set; }
    }

    public class RibbonQuickAccessToolbar
    {
        public RibbonCollection<RibbonItem> DropDownButtonItems { get; } = new RibbonCollection<RibbonItem>(i => { }, () => { });
    }
}
