/*
 * Main window of a CAD/CAM desktop program: it builds the docking area, application context, view
 * manager, ribbon buttons and an empty project, and routes every way a file arrives (menu, drag
 * and drop, recent files, startup file name) into models added to the active project. The
 * constructor's order matters: the dock panel must exist before the context is built from it, the
 * context before the view manager, and the view manager before the first project is set. Every
 * view-manager event calls UpdateUI, which rebuilds the title and the visibility of File and
 * Windows menu items. License checking runs at Load, startup file loading at Shown, and settings
 * are stored on close only when every view agrees to close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using QlmControls;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.PlasmaTech;
using SOLSAREL.UI.Utils;
using SOLSAREL.Units; 
using SOLSAREL.Utils;
using SOLSAREL.ModelView;
using QLM;
using Solsarel.Tech.Plasma;
using SOLSAREL.ModelUI;
using VelviZa.FrameEditor;
using UpdateLib;
using GALRERIO.Cad.View;
using Solsarel.Core.Units;
using Solsarel.Core;
using Newtonsoft.Json;

namespace VelviZa {   
    public partial class FormMain : ToolModelView, IMainView {
        /// <summary>
        /// Key under which the window size is stored in OnFormClosing and read back in OnShown;
        /// both calls must use the same string or the restored size is lost.
        /// </summary>
        private const string SIZE_STORE_ID = "MainForm.2";
        /// <summary>
        /// Created in InitDockPanels, filled into the form and then handed to the application
        /// context, so it must exist before MakeAppContext runs.
        /// </summary>
        private DockPanel mainDockPanel;     
        private JD2ViewManager viewManager;       
        /// <summary>
        /// Replaced only through SetActiveProject, which also hands it to the view manager; reading
        /// it before NewProject runs in the constructor gives null.
        /// </summary>
        private JD2Project activeProject;  
        /// <summary>
        /// Created in CheckLicense only after a valid license is found, with AskToUpdateAndDoIt as
        /// the action it is given.
        /// </summary>
        private UpdateCheckker updateCheckker;

        public SOLSAREL.AppFrameWork.JD2Project ActiveProject => activeProject;
        public SOLSAREL.AppFrameWork.JD2ViewManager ViewManager => viewManager;
        /// <summary>
        /// Set in the constructor just before MakeRibbonButtons, which places every button it
        /// creates on this tab.
        /// </summary>
        public string DefaultTabName { get; }
        /// <summary>
        /// Static, so every FormMain shares one theme object, built on the first GetTheme call.
        /// </summary>
        private static ThemeBase theme;
        public string StartupFilename { get; internal set; }
        /// <summary>
        /// Supplies the startup exe path for file associations, the update check and prompt, and is
        /// handed to the About dialog.
        /// </summary>
        UpdateManager updateMgr = new UpdateManager("CamALot", null);

        /// <summary>
        /// This initial instance is replaced on every IsValidLicense call; the About dialog
        /// receives whichever instance is current.
        /// </summary>
        private LicenseValidator licenseValidator = new LicenseValidator();

        /// <summary>
        /// Each model type is paired with a view type before any project exists; the rest of the
        /// steps must run in the order shown.
        /// </summary>
        public FormMain() {
            DebugView.Init();
            InitializeComponent();
            helpOnlineToolStripMenuItem.Visible = false;
            ExportButtonImages();
            // The recent list is read here so the File menu can rebuild its entries from it each
            // time it opens.
            RecentFiles.Load();            
            SOLSAREL.Models.BendToolsLibrary.Init();
            SOLSAREL.Models.RegisterModelItems.Register();
            // Pairs a model type with the view type used for it; a model type with no pairing here
            // gets none from this form.
            JD2ViewRegister.Register(typeof(BendedTubeModel), typeof(VelviZa.Unbending.BentView));
            JD2ViewRegister.Register(typeof(ImportModel), typeof(SOLSAREL.ImportView.ImportModelView));
            JD2ViewRegister.Register(typeof(FEDocument), typeof(FormFrameEditor));            
            JD2ViewRegister.Register(typeof(CamAnimationModel), typeof(SOLSAREL.CutAnimationView.TubeAnimationView));
            JD2ViewRegister.Register(typeof(TubeCamModel), typeof(SOLSAREL.CamView.TubeCamModelView));
            JD2ViewRegister.Register(typeof(PlateCamModel), typeof(SOLSAREL.PlateCamView.PlateCamModelView));
            InitDragDrop();
            // Must come before InitDockPanelsSettings and MakeAppContext, both of which use
            // mainDockPanel and would otherwise see null.
            InitDockPanels();
            ShowDateVersion();
            InitDockPanelsSettings();
            MakeAppContext();
            // Needs AppContext from the previous line; NewProject further down needs the manager
            // this creates.
            MakeViewManager();
            CreateRibbonController(null);
            DefaultTabName = SOLSAREL.CamViewBase.TabNames.Main;
            MakeRibbonButtons();
            // SetActiveProject assigns the project to viewManager and calls UpdateUI, so this has
            // to follow MakeViewManager.
            NewProject();
            UpdateLanguage();
            UpdateRibbonButtons();
        }

        private void InitDockPanelsSettings() {            
            // Applied after InitDockPanels has created the panel; float windows open at 1200 by
            // 800 pixels.
            mainDockPanel.DefaultFloatWindowSize = new Size(1200, 800);
            mainDockPanel.DocumentTabStripLocation = DocumentTabStripLocation.Top;
            mainRibbon.ThemeColor = RibbonTheme.Office2010_Blue;
            mainRibbon.OrbStyle = RibbonOrbStyle.Office_2013;            
        }

        private void MakeViewManager() {
            // All four events end in UpdateUI, keeping the title and menu visibility in step with
            // views being created, activated and removed.
            viewManager = new JD2ViewManager(AppContext);
            viewManager.ViewCreated += JD2ViewManager_ViewCreated;
            viewManager.BeforeRemoveView += JD2ViewManager_BeforeRemove;
            viewManager.AfterRemoveView += ViewManager_AfterRemoveView;
            viewManager.ViewActivated += ViewManager_ViewActivated;
        }

        private void MakeAppContext() {
            // The context is built from the ribbon, the dock panel, this form as the main view and
            // the button image list.
            AppContext = new VelviZaContext(mainRibbon, mainDockPanel, this, imageListButtons); 
        }

        private void MakeRibbonButtons() {            
            // Buttons are grouped under the translated group names on DefaultTabName; each is
            // given a method to run when pressed.
            AddRibbonButton(TR.Translate("Create frame"), DefaultTabName, TR.Translate("New"), 12, AddFrameEditor);
            AddRibbonButton(TR.Translate("Create sheet metal job"), DefaultTabName, TR.Translate("New"), 14, CreateSheetPlateJob);
            MakeUndoButtons(DefaultTabName);
            AddRibbonButton(TR.Translate("Units"), DefaultTabName, TR.Translate("Settings"), 28, EditUnits);
            AddRibbonButton(TR.Translate("Settings"), DefaultTabName, TR.Translate("Settings"), 24, FormDefaultParams.ShowDlg);
            // This reads LicensedFeatures while the constructor runs, before CheckLicense in
            // FormMain_Load sets the licensed features, so the button set is decided at that
            // earlier point.
            if (LicensedFeatures.Instance.TubesEnabled) {
                AddRibbonButton(TR.Translate("Profile Library"), DefaultTabName, TR.Translate("Settings"), 19, ShowDieLib);
            }
        }              

        /// <summary>
        /// Creates a plate job: resolves the machine file, opens its technology repository, takes
        /// the first material, wraps it with fixed thickness values and adds a new PlateCamModel to
        /// the project, with a wait cursor meanwhile.
        /// </summary>
        private void CreateSheetPlateJob() {
            Cursor = Cursors.WaitCursor;
            var machinePath = MachineDefaultParams.Instance.ResolveMachineFile();
            // Writing skips members that hold their default value and indents the output.
            var serializerSettings = new JsonSerializerSettings() {
                DefaultValueHandling = DefaultValueHandling.Ignore,
                Formatting = Formatting.Indented
            };
            var unitDetailProvider = new DefaultUnitDetailProvider();
            var serializer = new JsonObjectSerializer(serializerSettings);
            var repof = new PlasmaTechRepositoryFactory(unitDetailProvider, serializer);
            var repository = repof.Create(machinePath);
            var mats = repository.Materials.Entities.Items;
            // If the repository lists no materials, FirstOrDefault gives null and that null is
            // what reaches JD2Material.
            var material = mats.FirstOrDefault();            
            var model = new PlateCamModel(
                new JD2Material(material, new MaterialThicknessWrapper(0.105, "12 GA")));
                                
            ActiveProject.AddChild<PlateCamModel>(model);
            Cursor = Cursors.Default;
        }

        private void ExportButtonImages() {            
        }

        /// <summary>
        /// Retranslates the File menu items and the Windows menu title; the Windows sub-items,
        /// Import Parts, Export Parts and the Help menu keep their designer text. The item wired to
        /// NewProject gets the text "New project" here.
        /// </summary>
        private void UpdateLanguage() {
            importStepFileToolStripMenuItem.Text = TR.Translate("Import Step File");
            saveProjectToolStripMenuItem.Text = TR.Translate("Save Active View");
            saveProjectAsToolStripMenuItem.Text = TR.Translate("Save Active View As");
            loadProjectToolStripMenuItem.Text = TR.Translate("Load from File");
            recentFilesToolStripMenuItem.Text = TR.Translate("Recent files");
            newProjectToolStripMenuItem.Text = TR.Translate("New project");
            fileToolStripMenuItem.Text = TR.Translate("File");
            windowsMenu.Text = TR.Translate("Windows");
        }

        /// <summary>
        /// The base call runs first so other closing handlers can cancel; if they did, nothing is
        /// stored. The window size is saved before the views are asked to close, so it is stored
        /// even when closing is then cancelled.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e) {            
            base.OnFormClosing(e);
            if (e.Cancel) {
                return;
            }
            FormRestoreSize.StoreSize(this, SIZE_STORE_ID);
            // The form is disabled while waiting jobs are cancelled, so no input reaches it
            // meanwhile, and is enabled again before views are closed.
            if (FormWait.HasJobs()) {
                Enabled = false;
                FormWait.CancelWaitingJobs();
            }
            Enabled = true;
            // Global units, licensed features, bend tools and plate sizes are written only when
            // all views close; otherwise the close is cancelled.
            if (CloseAllForms()) {
                GlobalUnitSystem.Store();
                LicensedFeatures.Store();
                BendToolsLibrary.Store();
                PlateSizes.Store();                
            } else {
                e.Cancel = true;
            }            
        }

        /// <summary>
        /// The status text uses the last write time of the entry assembly file, not its version
        /// number, as year, month and day without zero padding, followed by a fixed name.
        /// </summary>
        private void ShowDateVersion() {
            var fi = new FileInfo(Assembly.GetEntryAssembly().Location);
            var date = fi.LastWriteTime;
            var dateVers = Assembly.GetEntryAssembly().GetName().Version;
            toolStripStatusLabelVersion.Text = string.Format("Version: {0}.{1}.{2} / Northwind Fabrication Ltd", date.Year, date.Month, date.Day);            
        }

        /// <summary>
        /// Built on first call only; the dock padding and zero splitter sizes are set once on the
        /// shared instance.
        /// </summary>
        private static ThemeBase GetTheme() {
            if (theme == null) {
                theme = new VS2015LightTheme();
                theme.Measures.DockPadding = 2;
                theme.Measures.SplitterSize = 0;
                theme.Measures.AutoHideSplitterSize = 0;
                theme.Measures.AutoHideTabLineWidth = 6;
            }            
            return theme;
        }

        /// <summary>
        /// The dock panel fills the form and holds a filled StartPanel as a child control.
        /// </summary>
        private void InitDockPanels() {
            mainDockPanel = new DockPanel();            
            mainDockPanel.Dock = DockStyle.Fill;
            var startPanel = new StartPanel();
            startPanel.Dock = DockStyle.Fill;
            mainDockPanel.Controls.Add(startPanel);
            Controls.Add(mainDockPanel);
            // Index 0 puts the panel at the front of the z-order; WinForms docks controls from the
            // back first, so this Fill panel takes whatever space the menu, ribbon and status
            // strip leave.
            Controls.SetChildIndex(mainDockPanel, 0);
            mainDockPanel.Theme = GetTheme();
            mainDockPanel.DocumentStyle = DocumentStyle.DockingWindow;            
        }              

        private void CascadeToolStripMenuItem_Click(object sender, EventArgs e) {
            viewManager.CascadeViews();
        }

        private void TileMenuItem_Click(object sender, EventArgs e) {
            viewManager.Tile();
        }       

        /// <summary>
        /// Asks for confirmation first; the result of closing is ignored here, unlike in
        /// OnFormClosing.
        /// </summary>
        private void CloseAllToolStripMenuItem_Click(object sender, EventArgs e) {
            if (MessageBox.Show("Are you sure to close all view's ?", "Are you sure to close all view's ?", MessageBoxButtons.OKCancel) == DialogResult.OK) {
                CloseAllForms();
            }               
        }     
    
       /// <summary>
       /// OnFormClosing treats false as a reason to keep the window open.
       /// </summary>
       private bool CloseAllForms() {
            return viewManager.CloseAllViews();
        }

        /// <summary>
        /// The size is restored only once the form is shown. If machine validation fails the form
        /// closes before any startup file is loaded; the startup file is opened last.
        /// </summary>
        protected override void OnShown(EventArgs e) {
            Splasher.Close();
            FormRestoreSize.RestoreSize(this, SIZE_STORE_ID);
            base.OnShown(e);
            FileExtensions.EnsureFileAssociations(updateMgr.GetStartupExePath());
            this.SetForeground();
            if (!MachineValidator.Validate()) {
                Close();
                return;
            }
            if (!string.IsNullOrEmpty(StartupFilename)) {
                LoadModelFromFile(StartupFilename);
            }
        }

        /// <summary>
        /// A path that already has an open view is only activated, so the same file is never loaded
        /// twice. Unknown extensions get a message. A known type matching none of the four branches
        /// loads nothing, but the path is still added to the recent files.
        /// </summary>
        private void LoadModelFromFile(string filePath) {
            if (base.ViewMgr.IsOpenView(filePath)) {
                base.ViewMgr.ActivateView(filePath);
                return;
            }
            string ext = Path.GetExtension(filePath);
            if (!FileExtensions.IsFileExtensionKnown(filePath)) {
                MessageBox.Show("Unknown file type: " + filePath);
                return;
            }
            Cursor = Cursors.WaitCursor;
            if (FileExtensions.IsFileType(FileType.PartCross, filePath)) {
                PartImport.ImportPartFile(ActiveProject, filePath);
            } else if (FileExtensions.IsFileType(FileType.Tubecam, filePath)) {
                var tubeCam = FileLoader.LoadFromFile<TubeCamModel>(filePath);
                ActiveProject.AddChild<TubeCamModel>(tubeCam);
            }
            else if (FileExtensions.IsFileType(FileType.Platecam, filePath)) {
                var plateCam = FileLoader.LoadFromFile<PlateCamModel>(filePath);
                ActiveProject.AddChild<PlateCamModel>(plateCam);
            } else if (FileExtensions.IsFileType(FileType.Frame, filePath)) {
                var importModel = FileLoader.LoadFromFile<ImportModel>(filePath);
                ActiveProject.AddChild<ImportModel>(importModel);
            }
            RecentFiles.Add(filePath);
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// This handler and the three below all refresh the title and menus through UpdateUI.
        /// </summary>
        private void ViewManager_ViewActivated(ModelView obj) {
            UpdateUI();
        }       

        private void ViewManager_AfterRemoveView(ModelView obj) {
            UpdateUI();
        }

        private void JD2ViewManager_BeforeRemove(ModelView view) {
            UpdateUI();
        }

        private void JD2ViewManager_ViewCreated(ModelView view) {
            UpdateUI();
        }

        /// <summary>
        /// The name counts existing ImportModels: with two present, the new one is the translated
        /// "Frame" followed by 3. After one of two frames is removed, the count is 1, so a name
        /// already in use can come out again.
        /// </summary>
        private void AddFrameEditor() {
            Cursor = Cursors.WaitCursor;
            int interfaces = activeProject.ItemsOfType<ImportModel>().ToList().Count;
            var importModel = new ImportModel();
            importModel.Name = TR.Translate("Frame") + (interfaces + 1).ToString();
            activeProject.AddChild<ImportModel>(importModel);
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Each file is imported into its own ImportModel, and only models with at least one item
        /// are kept. The second action reads the list the first one filled, so it must run after
        /// it; all kept models are added to the project in one call, or a message is shown when
        /// none were kept. The progress message names the last file.
        /// </summary>
        private void ImportStepFilesSeperateModels(IEnumerable<string> stepfiles) {
            var models = new List<ImportModel>();
            var displayFileName = Path.GetFileName(stepfiles.Last());
            var message = string.Format(TR.Translate("Importing step file {0} .."), displayFileName);
            var action = new Action(() => {
                foreach (var stepfile in stepfiles) {
                    var model = new ImportModel();
                    model.ImportStepfileNofeatureDetection(stepfile);
                    if (model.Count > 0) {
                        models.Add(model);
                    }
                }
            });
            var readyaction = new Action(() => {
                if (models != null) {
                    if (models.Count > 0) {
                        activeProject.AddChilds(models.ToArray());
                    } else {
                        MessageBox.Show("No shapes in step file");
                    }
                }
            });

            ProgressForm.ShowProgressAction(action, readyaction, message);
        }

        /// <summary>
        /// Each file gets its own progress call with a one-item array: three files give three
        /// progress runs, each with its own message.
        /// </summary>
        private void ImportStepFilesSeperateThreads(IEnumerable<string> stepfiles) {
            foreach (var stepfile in stepfiles) {
                ImportStepFilesSeperateModels(new string[] { stepfile });
            }
        }

        /// <summary>
        /// Drag and drop reaches this overload directly, so the license test is repeated here.
        /// </summary>
        private void ImportStepFiles(IEnumerable<string> stepfiles) {
            if (!LicensedFeatures.AllowStepFiles) {
                LicenseUpgradeForm.Dialog("Import of stepfile not allowed");
                return;
            }
            ImportStepFilesSeperateThreads(stepfiles);                        
        }

        /// <summary>
        /// The license test comes before the open dialog, so no dialog appears when step import is
        /// not allowed; cancelling or choosing nothing ends quietly.
        /// </summary>
        private void ImportStepFiles() {            
            if (!LicensedFeatures.AllowStepFiles) {
                LicenseUpgradeForm.Dialog("Import of stepfile not allowed");
                return;
            }
            var stepfiles = StepFileOpenFileDlg.OpenStepFilesDlg();
            if (stepfiles == null || stepfiles.Length == 0) {
                return;
            }            
            ImportStepFiles(stepfiles);
        }
       
        /// <summary>
        /// Hooks the form's drag events; only file drops are accepted, as Form1_DragEnter shows.
        /// </summary>
        private void InitDragDrop() {
            AllowDrop = true;
            DragEnter += new DragEventHandler(Form1_DragEnter);
            DragDrop += new DragEventHandler(Form1_DragDrop);
        }

        /// <summary>
        /// Copy marks file drops as accepted; any other data shows the no-drop cursor and never
        /// reaches Form1_DragDrop.
        /// </summary>
        private void Form1_DragEnter(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }      

        /// <summary>
        /// Dropped files are grouped by extension, and unknown extensions are skipped. Step and
        /// IGES files are imported; part files go to PartImport. Tube, plate and frame files load
        /// one by one unless ActivateView finds an open view for that name. Unlike
        /// LoadModelFromFile, dropped files are not added to the recent files.
        /// </summary>
        private void Form1_DragDrop(object sender, DragEventArgs e) {  
            // import stepfiles or
            // open Part (CAd, tube, Plate)          
             if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (files == null || files.Length == 0) {
                    return;
                }
                var extensionFilename = FileExtensionCollector.Collect(files);
                foreach (var entry in extensionFilename) {
                    var extension = entry.Key;
                    var filenames = entry.Value;
                    if (!FileExtensions.IsExtensionKnow(extension)) {
                        continue;
                    }
                    if (FileExtensions.IsTypeExtension(FileType.Step, extension) || FileExtensions.IsTypeExtension(FileType.Iges, extension)) {
                        ImportStepFiles(filenames);
                    } else if (FileExtensions.IsTypeExtension(FileType.PartCross, extension)) {
                        PartImport.ImportPartFiles(ActiveProject, filenames);
                    } else if (FileExtensions.IsTypeExtension(FileType.Tubecam, extension)) {
                        foreach (var filename in filenames) {
                            if (!base.ViewMgr.ActivateView(filename)) {
                                var tubeCam = FileLoader.LoadFromFile<TubeCamModel>(filename);
                                ActiveProject.AddChild<TubeCamModel>(tubeCam);
                            }
                        }
                    } else if (FileExtensions.IsTypeExtension(FileType.Platecam, extension)) {
                        foreach (var filename in filenames) {
                            if (!base.ViewMgr.ActivateView(filename)) {
                                var plateCam = FileLoader.LoadFromFile<PlateCamModel>(filename);
                                ActiveProject.AddChild<PlateCamModel>(plateCam);
                            }
                        }                        
                    } else if (FileExtensions.IsTypeExtension(FileType.Frame, extension)) {
                        foreach (var filename in filenames) {
                            if (!base.ViewMgr.ActivateView(filename)) {
                                var frameModel = FileLoader.LoadFromFile<ImportModel>(filename);
                                ActiveProject.AddChild<ImportModel>(frameModel);
                            }
                        }
                    }
                }
            }        
        }    
        
        private void toolStripButtonUnits_Click(object sender, EventArgs e) {
            EditUnits();
        }

        /// <summary>
        /// Modal dialog, disposed after it closes; the method is static so it can be passed
        /// directly as a ribbon action.
        /// </summary>
        private static void EditUnits() {
            var dlg = new FormUnits();
            dlg.ShowDialog();
            dlg.Dispose();
        }

        private void importStepFileToolStripMenuItem_Click_1(object sender, EventArgs e) {
            ImportStepFiles();
        }

        /// <summary>
        /// The title is the translated program name, then the model's file path, or its name when
        /// it has no path, then an asterisk if the view needs saving. For an unsaved model named
        /// Frame1 with no path this gives the title, a space, Frame1 and an asterisk.
        /// </summary>
        private void UpdateUI() {          
            Text = TR.Translate("Cam-A-Lot Rotary");                                    
            var viewActive = ViewManager.GetActiveView();
            if (viewActive != null) {
                var model = viewActive.Model;                
                if (model != null) {
                    var filename = model.FilePath;
                    if (string.IsNullOrEmpty(filename)) {
                        filename = model.Name; 
                    }
                    Text = string.Format("{0} {1}", Text, filename); 
                    if (viewActive.NeedSave) {
                        Text = Text + "*";
                    }
                }
            }
            // Save, Save As and the item wired to NewProject show only when the project has
            // children; Windows shows only when a view is open; Export Parts shows only when a
            // TubeCamModel exists.
            saveProjectToolStripMenuItem.Visible = ActiveProjectHasModels();
            saveProjectAsToolStripMenuItem.Visible = ActiveProjectHasModels();
            newProjectToolStripMenuItem.Visible = ActiveProjectHasModels();
            windowsMenu.Visible = HasOpenViews();                        
            exportPartsToolStripMenuItem.Visible = HasTubeCamModel();
            importPartsToolStripMenuItem.Visible = true;
        }

        /// <summary>
        /// Unlike ActiveProjectHasModels there is no null test here; UpdateUI is first called from
        /// SetActiveProject, after the project is set.
        /// </summary>
        private bool HasTubeCamModel() {
            return ActiveProject.FirstOfType<TubeCamModel>() != null;
        }

        private bool HasOpenViews() {
            if (viewManager == null) {
                return false;
            }
            return viewManager.Count > 0;
        }

        private bool ActiveProjectHasModels() {            
            return ActiveProject != null && ActiveProject.Count > 0;            
        }

        /// <summary>
        /// Saving is left to the active view; with no active view nothing happens.
        /// </summary>
        private void saveProjectToolStripMenuItem_Click(object sender, EventArgs e) {            
            var view = ViewManager.GetActiveView();
            if (view != null) {
                view.SaveModel();
            }
        }

        private void saveProjectAsToolStripMenuItem_Click(object sender, EventArgs e) {
            var view = ViewManager.GetActiveView();
            if (view != null) {                
                view.SaveModelAs();
            }            
        }

        /// <summary>
        /// Called through IMainView. The name becomes the file name part of the path before
        /// ToByteArray, so the stored bytes carry it. The file path is recorded and added to recent
        /// files, and UpdateUI then shows it in the title.
        /// </summary>
        public void SaveModel(string fileName, JD2Model model) {
            Cursor = Cursors.WaitCursor;
            model.Name = Path.GetFileName(fileName);
            var arr = model.ToByteArray();
            File.WriteAllBytes(fileName, arr);
            model.FilePath = fileName;
            RecentFiles.Add(fileName);
            Cursor = Cursors.Default;
            UpdateUI();
        }

        private void loadProjectToolStripMenuItem_Click(object sender, EventArgs e) {
            LoadModelFromFile();
        }

        protected override void OnMdiChildActivate(EventArgs e) {
            base.OnMdiChildActivate(e);
        }

        /// <summary>
        /// Null means the dialog was cancelled. Each file goes through the single-file loader, so
        /// files already open are only activated.
        /// </summary>
        private void LoadModelFromFile() {
            var filenames = FileDlg.OpenFileDlgMultiSelect(GetFileTypes());
            if (filenames == null) {
                return;
            }
            foreach (var filename in filenames) {
                LoadModelFromFile(filename);
            }
        }

        private static FileDlgFilter[] GetFileTypes() {
            return FileExtensions.GetFileFilters();
        }
               
        /// <summary>
        /// Starts a fresh, empty project.
        /// </summary>
        private void NewProject() {
            SetActiveProject(new JD2Project());            
        }

        /// <summary>
        /// The new project is handed to the view manager before the UI refresh and before
        /// CommandMgr is cleared; afterwards a view is activated for every child, which for an
        /// empty project does nothing.
        /// </summary>
        private void SetActiveProject(JD2Project project) {
            activeProject = project;
            viewManager.Project = activeProject;
            UpdateUI();
            CommandMgr.Clear();
            ActivateAllModels();
        }

        private void ActivateAllModels() {
            foreach (var model in ActiveProject.Children) {
                ViewManager.ActivateView(model);
            }
        }

        /// <summary>
        /// The list is rebuilt on each opening of the File menu, so the designer's placeholder
        /// entry is removed the first time. Each entry shows the file name, plus its type
        /// description in brackets when one exists, with the full path as tag and tooltip.
        /// </summary>
        private void UpdateRecentFileMenu() {
            recentFilesToolStripMenuItem.DropDownItems.Clear();            
            foreach (var filename in RecentFiles.Items) {
                var displayFileName = System.IO.Path.GetFileName(filename);
                var desc = FileExtensions.GetFileTypeDescription(filename);
                if (desc != null) {
                    displayFileName = displayFileName + "    [" + desc + "]";
                }
                var item = new ToolStripMenuItem(displayFileName);
                item.Tag = filename;
                item.ToolTipText = filename;
                // The foreach variable is a fresh one per iteration, so each entry loads its own
                // file.
                item.Click += (object s, EventArgs a) => {
                    LoadModelFromFile(filename);
                };
                recentFilesToolStripMenuItem .DropDownItems.Add(item);
            }
        }

        private void fileToolStripMenuItem_DropDownOpening(object sender, EventArgs e) {
            UpdateRecentFileMenu();
        }

        private void newProjectToolStripMenuItem_Click(object sender, EventArgs e) {
            NewProject();
        }

        /// <summary>
        /// The splash is closed here and again in OnShown. The license check runs before the form
        /// is first shown.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e) {
            Splasher.Close();
            this.SetForeground();            
            CheckLicense();            
        }

        private void toolStripButtonDieLib_Click_1(object sender, EventArgs e) {
            ShowDieLib();
        }

        private static void ShowDieLib() {
            CtrlTubeGrid.ShowDlg();
        }        

        /// <summary>
        /// Cursor.Current is set rather than the form's Cursor, as the other loaders do.
        /// </summary>
        private void importPartsToolStripMenuItem_Click(object sender, EventArgs e) {
            Cursor.Current = Cursors.WaitCursor;
            PartsImportExport.ImportParts(ActiveProject);
            Cursor.Current = Cursors.Default;
        }

        private void exportPartsToolStripMenuItem_Click(object sender, EventArgs e) {
            Cursor.Current = Cursors.WaitCursor;
            PartsImportExport.ExportParts(ActiveProject);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Receives the current validator, which IsValidLicense replaces on each check.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e) {
            var dlg = new FormAbout(updateMgr, licenseValidator);
            dlg.ShowDialog();
            dlg.Dispose();
        }

        private void toolStripMenuItemCheckForUpdate_Click(object sender, EventArgs e) {
            CheckAndAskForUpdate();
        }

        /// <summary>
        /// Only when the update manager reports StartType.Update is the user asked; otherwise a
        /// message says the program is up to date.
        /// </summary>
        private void CheckAndAskForUpdate() {
            if (updateMgr.GetStartType() == StartType.Update) {
                AskToUpdateAndDoIt();
            } else {
                MessageBox.Show(string.Format("{0} is up to date", updateMgr.AppName));
            }
        }

        /// <summary>
        /// Any exception while reading the update summary or asking the user is caught and dropped,
        /// so the check ends with no message.
        /// </summary>
        private void AskToUpdateAndDoIt() {
            try {
                var description = updateMgr.GetUpdateSummery().RemoteVersion.Description;
                var text = new StringBuilder();
                text.AppendLine(string.Format("Update description : {0}", description));
                text.AppendLine();
                text.AppendLine("Install update?");
                if (MessageBox.Show(text.ToString(), "Update is available", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                    StartUpdate();
                }
            } catch  {                
            }            
        }

        /// <summary>
        /// The setup program is looked for beside the executing assembly. If it exists, it is
        /// started with the update URL as its argument and the form closes through OnFormClosing;
        /// if it is missing, nothing happens.
        /// </summary>
        private void StartUpdate() {
            var path = System.IO.Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Setup.exe");
            if (File.Exists(path)) {
                Process.Start(path, updateMgr.UpdateUrl);
                Close();
            }            
        }   

        /// <summary>
        /// A new validator is made on every call and checked against the machine name. Its result
        /// is passed to InitLicensedFeatures, so the licensed features follow the most recent
        /// check.
        /// </summary>
        private bool IsValidLicense() {
            this.licenseValidator = new LicenseValidator();
            var ok = true;
            var errorMessage = string.Empty;
            var isValid = this.licenseValidator.ValidateLicenseAtStartup(Environment.MachineName, ref ok, ref errorMessage);
            InitLicensedFeatures.Set(licenseValidator, isValid);
            return isValid;
        }

        /// <summary>
        /// When the first check fails, the wizard runs (and checks again inside), then one more
        /// check follows. If that fails too, Environment.Exit ends the process without going
        /// through OnFormClosing. Only a valid license reaches the update checker.
        /// </summary>
        private void CheckLicense() {
            if (!IsValidLicense()) {
                DisplayLicenseWizard();
                if (!IsValidLicense()) {
                    Environment.Exit(0);                    
                } 
            }
            updateCheckker = new UpdateCheckker(updateMgr, AskToUpdateAndDoIt);            
        }

        /// <summary>
        /// The wizard loads its settings from a file beside the assembly and is initialized before
        /// it is shown modally. The license is then validated again so the features reflect any
        /// change made in the wizard.
        /// </summary>
        private void DisplayLicenseWizard() {
            var dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);             
            var dlg = new QlmLicenseWizard();                      
            var licLoaded = dlg.LoadSettings(Path.Combine(dir, "CamALot 1.0.lw.xml"), out string msg);
            dlg.qlmWizardControl.PostInitialize();
            dlg.ShowDialog();            
            IsValidLicense();
        }

        /// <summary>
        /// Validity is checked again inside DisplayLicenseWizard, so licensed features are updated
        /// once the wizard closes.
        /// </summary>
        private void licenseToolStripMenuItem_Click(object sender, EventArgs e) {
            DisplayLicenseWizard();              
        }

        private void helpOnlineToolStripMenuItem_Click(object sender, EventArgs e) {
            Process.Start("https://www.youtube.com/watch?v=X2nbTbSRWZg");
        }
    }        
}
