/*
 * Main window for an import model, switching among three child views: the import view, a frame
 * editor and a bend editor. Each child view is created on first access through its property.
 * ShowTubeEditor and ShowBendEditor copy data from the import view into an editor and make it the
 * active view. The editor's EditorClose handler writes the data back only when ApplyChanges is
 * set, then makes the import view active again. While either editor is active the ribbon
 * controller is disabled, and the undo and redo buttons always follow the active view.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Models;

namespace SOLSAREL.ImportView
{
  public partial class ImportModelView : ModelViewWithChildViews
  {

    #region Data 

    /// <summary>
    /// The backing fields stay null until their property is first read, which OnFormClosing and the
    /// mode checks rely on.
    /// </summary>
    ImportView importView;
    VelviZa.FrameEditor.FormFrameEditor editorView;
    VelviZa.Unbending.BentView bendView;

    /// <summary>
    /// Translated once, when the instance is constructed.
    /// </summary>
    string DefaultTabName = TR.Translate("Frame");
    private RibbonButton editTubeButton;
    private RibbonButton editbendButton;
    private RibbonButton toolStripButtonUndo;
    private RibbonButton toolStripButtonRedo;

    #endregion
    #region Construction 

    public ImportModelView() : this(null)
    {

    }

    private FileDlgFilter filter;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ImageList imageList1;
    public ImportModelView(IJD2AppContext context) : base(context)
    {
      InitializeComponent();
      MakePanels();
      CreateRibbonController(null);
      AddRibbonButtons();
      // Reading the ImportView property creates the import view child here, so the window starts
      // on it.
      this.ActiveView = ImportView;
    }

    private void OnDebug()
    {
    }
    #endregion
    #region Overrides 
    public override FileDlgFilter GetFileFilter()
    {
      // Built once and cached; the extension is entry 3 of FileExtensions.Extensions.
      if (filter == null)
      {
        filter = new FileDlgFilter
        {
          Category = "Frame",
          Extension = FileExtensions.Extensions[3]
        };
      }
      return filter;
    }

    #region Child views 

    VelviZa.Unbending.BentView BendView
    {
      get
      {
        if (bendView == null)
        {
          // The close handler is subscribed only when the view is created, so it is never attached
          // twice.
          bendView = MakeChildView<VelviZa.Unbending.BentView>(AppContext);
          bendView.EditorClose += BendView_EditorClose;
        }
        return bendView;
      }
    }

    VelviZa.FrameEditor.FormFrameEditor EditorView
    {
      get
      {
        if (editorView == null)
        {
          editorView = MakeChildView<VelviZa.FrameEditor.FormFrameEditor>(AppContext);
          editorView.EditorClose += EditorView_EditorClose;
        }
        return editorView;
      }
    }

    ImportView ImportView
    {
      get
      {
        if (importView == null)
        {
          importView = MakeChildView<ImportView>(AppContext);
        }
        return importView;
      }
    }
    #endregion
    /// <summary>
    /// Undo state is refreshed before the base call and the ribbon after it.
    /// </summary>
    protected override void AfterExecuteCommand()
    {
      UpdateUndoButtons();
      base.AfterExecuteCommand();
      UpdateRibbonButtons();
    }

    public override void AfterShow()
    {
      base.AfterShow();
      // The import view is asked about detection only after the base has finished showing the
      // window.
      ImportView.AskForDetectionIfNeeded();
    }
    #region Model 

    /// <summary>
    /// Связывает вид с моделью конкретного типа
    /// </summary>
    public override void AttachToModel()
    {
      base.AttachToModel();
      ImportView.Model = Model;
      if (Model != null)
      {
        // An empty model or a pending editor document both open the frame editor at once.
        if (Model.Count == 0) // Empty model, new file, 
        {
          ShowTubeEditor();
        }
        if (ImportView.ImportModel.EditorDocument != null)
        {
          ShowTubeEditor();
        }
      }
    }

    public override void DetachFromModel()
    {
      base.DetachFromModel();
      ImportView.Model = null;
    }
    #endregion
    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);
      if (!e.Cancel)
      {
        // Uses the fields rather than the properties, so closing does not create views that were
        // never opened.
        if (importView != null) importView.Close();
        if (editorView != null) editorView.Close();
        if (bendView != null) bendView.Close();
      }
    }
    #endregion

    #region EDIT MODE

    public void ShowTubeEditor()
    {
      System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
      // The editor works on a clone; the import view sees changes only through
      // EditorView_EditorClose with ApplyChanges set.
      EditorView.Document = ImportView.GetEditDocClone();
      ActiveView = EditorView;
      UpdateButtonState();
      ActiveView.ShowTabs();
      ActiveView.SelectDeafultTab();
      // Set as soon as an editor opens, whether or not its changes are later applied.
      NeedSave = true;
      System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
    }

    void EditorView_EditorClose(EditorViewCloseEventArgs e)
    {
      if (e.ApplyChanges)
      {
        ImportView.SetDocument(EditorView.Document);
      }
      // Cleared in both cases, so a later AttachToModel does not reopen the editor for this
      // document.
      ImportView.ImportModel.EditorDocument = null;
      ActiveView = ImportView;
      RibbonController.SetActiveTab();
      UpdateButtonState();
    }

    bool ShowBentTubeRestriction()
    {
      // Shows the upgrade dialog and reports false when bending is not licensed.
      if (!LicensedFeatures.AllowBendEdit)
      {
        LicenseUpgradeForm.Dialog("Bending of tubes is not licensed");
        return false;
      }
      return true;
    }

    void ShowBendEditor()
    {
      if (!ShowBentTubeRestriction())
        return;
      System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
      BendedTubeModel bendModel = ImportView.GetBendModel();
      // With a null bend model the active view is unchanged, but NeedSave is still set and tabs
      // and buttons are refreshed.
      if (bendModel != null)
      {
        BendView.BendModel = bendModel;
        ActiveView = BendView;
      }
      NeedSave = true;
      ActiveView.ShowTabs();
      ActiveView.SelectDeafultTab();
      UpdateButtonState();
      System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
    }

    private void BendView_EditorClose(EditorViewCloseEventArgs obj)
    {
      if (obj.ApplyChanges)
      {
        ImportView.SetBendModel(BendView.BendModel);
      }
      ActiveView = ImportView;
      // The model is released only after the import view is active again.
      BendView.BendModel = null;
      RibbonController.SetActiveTab();
      UpdateButtonState();
    }
    #endregion

    protected override void OnActiveViewChanged()
    {
      UpdateButtonState();
    }

    public override void HideTabs()
    {
      base.HideTabs();
      UpdateButtonState();
    }

    public override void ShowTabs()
    {
      base.ShowTabs();
      UpdateButtonState();
    }

    private void UpdateButtonState()
    {
      // Ribbon commands stay disabled while the frame or bend editor is active.
      RibbonController.Enable(!this.IsEditMode());
      this.UpdateRibbonButtons();
      UpdateUndoButtons();
    }

    private bool IsEditFrameMode()
    {
      // Compared with the field, which is null until the editor is first opened.
      return this.ActiveView == this.editorView;
    }

    private bool IsEditBendMode()
    {
      return this.ActiveView == this.bendView;
    }

    private bool IsEditMode()
    {
      return this.IsEditFrameMode() || this.IsEditBendMode();
    }

    protected override void UpdateRibbonButtons()
    {
      base.UpdateRibbonButtons();
    }

    private void UpdateUndoButtons()
    {
      // Reads from the active view, so it must be set before any button update.
      this.toolStripButtonUndo.Enabled = this.ActiveView.CanUndo();
      this.toolStripButtonUndo.ToolTip = this.ActiveView.UndoDescription();
      this.toolStripButtonRedo.Enabled = this.ActiveView.CanRedo();
      this.toolStripButtonRedo.ToolTip = this.ActiveView.RedoDescription();
    }

    #region Component Designer generated code
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Disposes the designer container only on an explicit Dispose, not from finalization.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportModelView));
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.SuspendLayout();
      // 
      // imageList1
      // 
      for (int i = 0; i < 93; i++) this.imageList1.Images.Add(new System.Drawing.Bitmap(16, 16)); // blank placeholders for the missing imageList1.ImageStream resource
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList1.Images.SetKeyName(0, "redo.jpg");
      this.imageList1.Images.SetKeyName(1, "undo.jpg");
      this.imageList1.Images.SetKeyName(2, "folder_blue.ico");
      this.imageList1.Images.SetKeyName(3, "folder_blue_open.ico");
      this.imageList1.Images.SetKeyName(4, "folder_favorite.ico");
      this.imageList1.Images.SetKeyName(5, "folder_games.ico");
      this.imageList1.Images.SetKeyName(6, "folder_green.ico");
      this.imageList1.Images.SetKeyName(7, "folder_green_open.ico");
      this.imageList1.Images.SetKeyName(8, "folder_grey.ico");
      this.imageList1.Images.SetKeyName(9, "folder_grey_open.ico");
      this.imageList1.Images.SetKeyName(10, "folder_home.ico");
      this.imageList1.Images.SetKeyName(11, "folder_html.ico");
      this.imageList1.Images.SetKeyName(12, "folder_image.ico");
      this.imageList1.Images.SetKeyName(13, "folder_important.ico");
      this.imageList1.Images.SetKeyName(14, "folder_locked.ico");
      this.imageList1.Images.SetKeyName(15, "folder_man.ico");
      this.imageList1.Images.SetKeyName(16, "folder_open.ico");
      this.imageList1.Images.SetKeyName(17, "folder_orange.ico");
      this.imageList1.Images.SetKeyName(18, "folder_orange_open.ico");
      this.imageList1.Images.SetKeyName(19, "folder_print.ico");
      this.imageList1.Images.SetKeyName(20, "folder_red.ico");
      this.imageList1.Images.SetKeyName(21, "folder_red_open.ico");
      this.imageList1.Images.SetKeyName(22, "folder_sound.ico");
      this.imageList1.Images.SetKeyName(23, "folder_tar.ico");
      this.imageList1.Images.SetKeyName(24, "folder_txt.ico");
      this.imageList1.Images.SetKeyName(25, "folder_video.ico");
      this.imageList1.Images.SetKeyName(26, "folder_violet.ico");
      this.imageList1.Images.SetKeyName(27, "folder_violet_open.ico");
      this.imageList1.Images.SetKeyName(28, "folder_yellow.ico");
      this.imageList1.Images.SetKeyName(29, "folder_yellow_open.ico");
      this.imageList1.Images.SetKeyName(30, "font.ico");
      this.imageList1.Images.SetKeyName(31, "font_bitmap.ico");
      this.imageList1.Images.SetKeyName(32, "font_truetype.ico");
      this.imageList1.Images.SetKeyName(33, "font_type1.ico");
      this.imageList1.Images.SetKeyName(34, "fsview.ico");
      this.imageList1.Images.SetKeyName(35, "gettext.ico");
      this.imageList1.Images.SetKeyName(36, "gf.ico");
      this.imageList1.Images.SetKeyName(37, "gpg.ico");
      this.imageList1.Images.SetKeyName(38, "gpgsm.ico");
      this.imageList1.Images.SetKeyName(39, "hdd_mount.ico");
      this.imageList1.Images.SetKeyName(40, "hdd_unmount.ico");
      this.imageList1.Images.SetKeyName(41, "html.ico");
      this.imageList1.Images.SetKeyName(42, "image.ico");
      this.imageList1.Images.SetKeyName(43, "info.ico");
      this.imageList1.Images.SetKeyName(44, "kcontrol.ico");
      this.imageList1.Images.SetKeyName(45, "keditbookmarks.ico");
      this.imageList1.Images.SetKeyName(46, "kfm_home.ico");
      this.imageList1.Images.SetKeyName(47, "kgpg.ico");
      this.imageList1.Images.SetKeyName(48, "kolf.ico");
      this.imageList1.Images.SetKeyName(49, "konsole.ico");
      this.imageList1.Images.SetKeyName(50, "kwifimanager.ico");
      this.imageList1.Images.SetKeyName(51, "laptop.ico");
      this.imageList1.Images.SetKeyName(52, "lockoverlay.ico");
      this.imageList1.Images.SetKeyName(53, "log.ico");
      this.imageList1.Images.SetKeyName(54, "make.ico");
      this.imageList1.Images.SetKeyName(55, "man.ico");
      this.imageList1.Images.SetKeyName(56, "message.ico");
      this.imageList1.Images.SetKeyName(57, "network.ico");
      this.imageList1.Images.SetKeyName(58, "network_local.ico");
      this.imageList1.Images.SetKeyName(59, "nfs_mount.ico");
      this.imageList1.Images.SetKeyName(60, "nfs_unmount.ico");
      this.imageList1.Images.SetKeyName(61, "package_development.ico");
      this.imageList1.Images.SetKeyName(62, "package_games.ico");
      this.imageList1.Images.SetKeyName(63, "package_multimedia.ico");
      this.imageList1.Images.SetKeyName(64, "package_network.ico");
      this.imageList1.Images.SetKeyName(65, "pdf.ico");
      this.imageList1.Images.SetKeyName(66, "photobook.ico");
      this.imageList1.Images.SetKeyName(67, "postscript.ico");
      this.imageList1.Images.SetKeyName(68, "print_class.ico");
      this.imageList1.Images.SetKeyName(69, "print_printer.ico");
      this.imageList1.Images.SetKeyName(70, "printer1.ico");
      this.imageList1.Images.SetKeyName(71, "printmgr.ico");
      this.imageList1.Images.SetKeyName(72, "quicktime.ico");
      this.imageList1.Images.SetKeyName(73, "readme.ico");
      this.imageList1.Images.SetKeyName(74, "recycled.ico");
      this.imageList1.Images.SetKeyName(75, "rpm.ico");
      this.imageList1.Images.SetKeyName(76, "shellscript.ico");
      this.imageList1.Images.SetKeyName(77, "sound.ico");
      this.imageList1.Images.SetKeyName(78, "source.ico");
      this.imageList1.Images.SetKeyName(79, "source_c.ico");
      this.imageList1.Images.SetKeyName(80, "source_cpp.ico");
      this.imageList1.Images.SetKeyName(81, "source_cs.ico");
      this.imageList1.Images.SetKeyName(82, "source_f.ico");
      this.imageList1.Images.SetKeyName(83, "source_h.ico");
      this.imageList1.Images.SetKeyName(84, "source_j.ico");
      this.imageList1.Images.SetKeyName(85, "source_java.ico");
      this.imageList1.Images.SetKeyName(86, "source_l.ico");
      this.imageList1.Images.SetKeyName(87, "source_ml.ico");
      this.imageList1.Images.SetKeyName(88, "source_moc.ico");
      this.imageList1.Images.SetKeyName(89, "source_n.ico");
      this.imageList1.Images.SetKeyName(90, "source_o.ico");
      this.imageList1.Images.SetKeyName(91, "source_p.ico");
      this.imageList1.Images.SetKeyName(92, "source_php.ico");
      // 
      // FormImportMain
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(793, 343);
      this.KeyPreview = true;
      this.Name = "FormImportMain";
      this.ResumeLayout(false);

    }
    #endregion 
  }
}
