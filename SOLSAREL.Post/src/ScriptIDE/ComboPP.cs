/*
 * Drop-down list of post-processor script names, kept in step with PostLibrary in both directions.
 * Picking an entry sets the library's selection, while a selection change or a script added to the
 * shared ScriptLibrary updates the list. PopulateCombo must be called to fill the list with
 * scripts that already exist.
 */
using SOLSAREL.Post;
using System;
using System.IO;
using System.Windows.Forms;

namespace ScriptIDE
{
    public class ComboPP : ComboBox
    {
        static PostLibrary PostLib => PostLibrary.Instance;

        /// <summary>
        /// Same ScriptLibrary object as PostLibrary.ScriptLib, so scripts added there show up here.
        /// </summary>
        private static ScriptLibrary ScriptManager = PostLibrary.ScriptLib;

        public ComboPP()
        {
            InitializeComponent();
            // Touching PostLib here creates and loads the library singleton if it does not exist
            // yet.
            PostLib.SelectedChanged += PostLib_SelectedChanged;
            ScriptManager.ScriptAdded += ScriptManager_ScriptAdded;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // With no item selected SelectedItem is null, which clears the library's selection.
            PostLib.SelectedPP = SelectedItem as string;
        }

        public void PopulateCombo()
        {
            Items.Clear();
            if (ScriptManager.HasScrips)
            {
                foreach (var scriptFilename in ScriptManager.Scripts)
                {
                    // Example: a path ending in DefaultPostProcessor.v2.0.cs becomes
                    // DefaultPostProcessor.v2.0, only the .cs being removed, which matches the
                    // names PostLibrary stores.
                    string fileNoExt = Path.GetFileNameWithoutExtension(scriptFilename);
                    Items.Add(fileNoExt);
                }
            }

            if (PostLib.HaveSelected())
            {
                string defaultName = PostLib.SelectedPP;
                SetComboSelected(defaultName);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The handlers are attached to objects that outlive this control, so they are removed
            // here.
            PostLib.SelectedChanged -= PostLib_SelectedChanged;
            ScriptManager.ScriptAdded -= ScriptManager_ScriptAdded;
            base.Dispose(disposing);
        }

        private void ScriptManager_ScriptAdded(string scriptFilename)
        {
            string fileNoExt = Path.GetFileNameWithoutExtension(scriptFilename);
            Items.Add(fileNoExt);
            // Selects the new script; the resulting SelectedChanged then moves the combo to it.
            PostLib.SelectedPP = fileNoExt;
        }

        private void PostLib_SelectedChanged() => SetComboSelected(PostLib.SelectedPP);

        private void SetComboSelected(string defaultName)
        {
            int idx = LookupIndex(defaultName);
            // A name not in the list, compared case-sensitively, leaves the current selection as
            // it is.
            if (idx != -1)
                SelectedIndex = idx;
        }

        private int LookupIndex(string name)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if ((string)Items[i] == name)
                    return i;
            }
            return -1;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DropDownStyle = ComboBoxStyle.DropDownList;
            ResumeLayout(false);
        }
    }
}
