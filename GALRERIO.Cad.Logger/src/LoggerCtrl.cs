/*
 * A WinForms control that lists the messages raised by the shared Logger instance, one row per
 * message with a category icon, a running number and the text. Every message is also kept per
 * category in _items, so the category toggle buttons on the tool strip can hide rows and later
 * restore them without losing any. Error, Message and Warning have buttons from the start; any
 * other category gets a button on its first message, and each button shows its category and stored
 * count. InitializePanel subscribes to the Logger and TR events, and Dispose removes both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Logger
{
    public partial class LoggerCtrl : UserControl
    {
        #region Fields (3) 

        /// <summary>
        /// Every received item per category, whether shown or hidden; this is the source for
        /// putting rows back when a category button is checked again.
        /// </summary>
        private Dictionary<string, List<ListViewItem>> _items;
        /// <summary>
        /// Maps a category to its toggle button; Add throws on a duplicate key, so each category
        /// may be added only once.
        /// </summary>
        private Dictionary<string, ToolStripButton> _buttons;

        #endregion Fields 

        #region Constructors (1) 

        public LoggerCtrl()
            : base()
        {
            this._items = new Dictionary<string, List<ListViewItem>>();
            this._buttons = new Dictionary<string, ToolStripButton>();

            // InitializeComponent must run first, because InitializePanel uses the list view and
            // buttons it creates.
            InitializeComponent();
            InitializePanel();
        }

        #endregion Constructors 

        #region Methods (2) 

        // Protected Methods (1) 

        protected override void Dispose(bool disposing)
        {
            // Removing a newly built delegate works because delegate removal matches on target and
            // method, not on the delegate instance.
            TR.Instance.LanguageChanged -= new EventHandler(this.UpdateLanguage);
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // Logger.Instance is static, so without this its event would keep this control
                // alive and keep calling it after disposal.
                Logger.Instance.MessageLogged -= new LogEventHandler(Logger_MessageLogged);
            }
            base.Dispose(disposing);
        }

        // Private Methods (10) 

        // Load and update

        private void InitializePanel()
        {
            // Images are keyed by category name so GetImageKey can look them up; Debug reuses the
            // Messages image.
            this.listView.SmallImageList = new System.Windows.Forms.ImageList();

            Logger.Instance.MessageLogged += new LogEventHandler(Logger_MessageLogged);
            TR.Instance.LanguageChanged += new EventHandler(this.UpdateLanguage);

            this.listView.SmallImageList.Images.Add(Logger.LOG_CATEGORY_ERROR, this.toolStripButtonErrors.Image);
            this.listView.SmallImageList.Images.Add(Logger.LOG_CATEGORY_DEBUG, this.toolStripButtonMessages.Image);
            this.listView.SmallImageList.Images.Add(Logger.LOG_CATEGORY_MESSAGE, this.toolStripButtonMessages.Image);
            this.listView.SmallImageList.Images.Add(Logger.LOG_CATEGORY_WARNING, this.toolStripButtonWarnings.Image);

            this.toolStripButtonErrors.Tag = Logger.LOG_CATEGORY_ERROR;
            this.toolStripButtonMessages.Tag = Logger.LOG_CATEGORY_MESSAGE;
            this.toolStripButtonWarnings.Tag = Logger.LOG_CATEGORY_WARNING;

            // Debug has no entry, so the first Debug message creates its own button through
            // AddButton.
            this._buttons.Add(Logger.LOG_CATEGORY_ERROR, this.toolStripButtonErrors);
            this._buttons.Add(Logger.LOG_CATEGORY_MESSAGE, this.toolStripButtonMessages);
            this._buttons.Add(Logger.LOG_CATEGORY_WARNING, this.toolStripButtonWarnings);

            this.listView.View = View.Details;
            // The first column shows the icon (the item text is empty) and the second shows the
            // running number.
            this.listView.Columns.Add("").Width = 25;
            this.listView.Columns.Add("").Width = 25;
            this.listView.Columns.Add(TR.Translate("Description")).Width = 500;

            UpdateLanguage(null, null);
        }

        /// <summary>
        /// Returns the category if there is a valid ImageKey.
        /// If not, it returns the Message category.
        /// </summary>
        /// <param name="category">Category to search for.</param>
        /// <returns></returns>
        private string GetImageKey(string category)
        {
            // Unknown categories fall back to the Message icon; for example, category "Info" shows
            // the Messages image.
            if (this.listView.SmallImageList != null && this.listView.SmallImageList.Images.ContainsKey(category))
            {
                return category;
            }
            else
            {
                return Logger.LOG_CATEGORY_MESSAGE;
            }
        }

        // Functions

        private void Logger_MessageLogged(object sender, LogEventArgs arg)
        {
            // The event may be raised on any thread; Invoke re-runs this handler synchronously on
            // the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new LogEventHandler(this.Logger_MessageLogged), 
                    new object[]{sender, arg});
            }
            else
            {
                // The number counts only visible rows: with 3 rows shown and 10 hidden, the next
                // row is numbered 4.
                int nr = this.listView.Items.Count + 1;
                ListViewItem item = new ListViewItem("");
                item.ImageKey = this.GetImageKey(arg.Category);

                // A hidden item is still built and stored so that it can be shown later; a
                // category without a button counts as visible.
                if (IsVisibleCategory(arg.Category))
                {
                    this.listView.Items.Add(item);
                }
                // Sub-items added after Items.Add still show, because the list holds this same
                // item object.
                item.SubItems.Add(nr.ToString());
                item.SubItems.Add(arg.Message);

                this.AddItem(arg.Category, item);

                if (this.listView.Items.Count > 0)
                {
                    this.listView.EnsureVisible(this.listView.Items.Count-1);
                }
            }
        }

        private void AddItem(string category, ListViewItem item)
        {
            if (!_items.ContainsKey(category))
            {
                _items.Add(category, new List<ListViewItem>());
            }
            _items[category].Add(item);

            // The first message of a new category creates a checked button for it.
            ToolStripButton button = this.GetButton(category);
            if (button == null)
            {
                this.AddButton(category);
                button = this.GetButton(category);
            }
            if (button != null)
            {
                // For example, the second warning sets the text to "Warning [2]", which replaces
                // the translated label until UpdateLanguage runs again.
                button.Text = String.Format("{0} [{1}]", category, _items[category].Count);
            }
        }

        private ToolStripButton AddButton(string category)
        {
            ToolStripButton res = new ToolStripButton(category);
            this.toolStrip1.Items.Add(res);
            this._buttons.Add(category, res);
            res.Image = this.toolStripButtonMessages.Image;
            res.Checked = true;
            res.CheckOnClick = true;
            res.CheckState = CheckState.Checked;
            res.Tag = category;
            res.Click += new EventHandler(this.button_Click);

            return res;
        }

        private ToolStripButton GetButton(string category)
        {
            if (_buttons.ContainsKey(category))
            {
                return _buttons[category];
            }
            return null;
        }

        private bool IsVisibleCategory(string category)
        {
            ToolStripButton button = this.GetButton(category);
            if (button != null)
            {
                return button.Checked;
            }
            else
            {
                return true;
            }
        }

        private void AddRemoveItems(bool add, string category)
        {
            if (!_items.ContainsKey(category))
            {
                return;
            }

            foreach (ListViewItem item in _items[category])
            {
                // Re-added rows are appended at the end, so they do not return to their original
                // position.
                if (!this.listView.Items.Contains(item) & add)
                {
                    this.listView.Items.Add(item);
                }
                else if (this.listView.Items.Contains(item) && !add)
                {
                    this.listView.Items.Remove(item);
                }
            }
        }

        // Events

        private void button_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already flipped Checked before Click fires, so Checked gives the
            // new state; Tag holds the category.
            ToolStripButton button = sender as ToolStripButton;
            this.AddRemoveItems(button.Checked, button.Tag as string);
        }

        private void UpdateLanguage(object sender, EventArgs e)
        {
            // Only the three designer buttons are translated; created buttons keep their category
            // name.
            if (this.toolStripButtonErrors != null)
            {
                this.toolStripButtonErrors.Text = TR.Translate("Errors");
            }
            if (this.toolStripButtonWarnings != null)
            {
                this.toolStripButtonWarnings.Text = TR.Translate("Warnings");
            }
            if (this.toolStripButtonMessages != null)
            {
                this.toolStripButtonMessages.Text = TR.Translate("Messages");
            }
        }

        // Load and Update related

        public void Clear()
        {
            this.listView.Items.Clear();
            this._items.Clear();
            
            // Resets each label to the bare category key, such as "Error" rather than the
            // translated "Errors"; numbering restarts at 1.
            foreach (KeyValuePair<string, ToolStripButton> pair in this._buttons)
            {
                pair.Value.Text = pair.Key;
            }
        }

        // Context Menu

        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Clear();
        }

        #endregion Methods 
    }
}
