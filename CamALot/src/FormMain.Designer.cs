namespace VelviZa {
    partial class FormMain {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new Properties.Resources(typeof(FormMain));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importStepFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.saveProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveProjectAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.importPartsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportPartsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.recentFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.name1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowsMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.cascadeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tilelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpOnlineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.licenseToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.checkForUpdateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.mainRibbon = new System.Windows.Forms.Ribbon();
            this.ribbonButton1 = new System.Windows.Forms.RibbonButton();
            this.ribbonButton2 = new System.Windows.Forms.RibbonButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.windowsMenu,
            this.helpToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.MdiWindowListItem = this.windowsMenu;
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Padding = new System.Windows.Forms.Padding(7, 2, 0, 2);
            this.menuStrip.Size = new System.Drawing.Size(941, 24);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "MenuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importStepFileToolStripMenuItem,
            this.toolStripSeparator2,
            this.saveProjectToolStripMenuItem,
            this.saveProjectAsToolStripMenuItem,
            this.loadProjectToolStripMenuItem,
            this.newProjectToolStripMenuItem,
            this.toolStripSeparator1,
            this.importPartsToolStripMenuItem,
            this.exportPartsToolStripMenuItem,
            this.toolStripSeparator3,
            this.recentFilesToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            this.fileToolStripMenuItem.DropDownOpening += new System.EventHandler(this.fileToolStripMenuItem_DropDownOpening);
            // 
            // importStepFileToolStripMenuItem
            // 
            this.importStepFileToolStripMenuItem.Name = "importStepFileToolStripMenuItem";
            this.importStepFileToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            this.importStepFileToolStripMenuItem.Text = "Import Step File";
            this.importStepFileToolStripMenuItem.Click += new System.EventHandler(this.importStepFileToolStripMenuItem_Click_1);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(172, 6);
            // 
            // saveProjectToolStripMenuItem
            // 
            this.saveProjectToolStripMenuItem.Name = "saveProjectToolStripMenuItem";
            this.saveProjectToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            this.saveProjectToolStripMenuItem.Text = "Save active view";
            this.saveProjectToolStripMenuItem.Click += new System.EventHandler(this.saveProjectToolStripMenuItem_Click);
            // 
            // saveProjectAsToolStripMenuItem
            // 
            this.saveProjectAsToolStripMenuItem.Name = "saveProjectAsToolStripMenuItem";
            this.saveProjectAsToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            this.saveProjectAsToolStripMenuItem.Text = "Save active view As";
            this.saveProjectAsToolStripMenuItem.Click += new System.EventHandler(this.saveProjectAsToolStripMenuItem_Click);
            // 
            // loadProjectToolStripMenuItem
            // 
            this.loadProjectToolStripMenuItem.Name = "loadProjectToolStripMenuItem";
            this.loadProjectToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            this.loadProjectToolStripMenuItem.Text = "Load from file";
            this.loadProjectToolStripMenuItem.Click += new System.EventHandler(this.loadProjectToolStripMenuItem_Click);
            // 
            // newProjectToolStripMenuItem
            // 
            this.newProjectToolStripMenuItem.Name = "newProjectToolStripMenuItem";
            this.newProjectToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            this.newProjectToolStripMenuItem.Text = "Close project";
            this.newProjectToolStripMenuItem.Click += new System.EventHandler(this.newProjectToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(172, 6);
            // 
            // importPartsToolStripMenuItem
            // 
            this.importPartsToolStripMenuItem.Name = "importPartsToolStripMenuItem";
            this.importPartsToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            this.importPartsToolStripMenuItem.Text = "Import Parts";
            this.importPartsToolStripMenuItem.Click += new System.EventHandler(this.importPartsToolStripMenuItem_Click);
            // 
            // exportPartsToolStripMenuItem
            // 
            this.exportPartsToolStripMenuItem.Name = "exportPartsToolStripMenuItem";
            this.exportPartsToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            this.exportPartsToolStripMenuItem.Text = "Export Parts";
            this.exportPartsToolStripMenuItem.Click += new System.EventHandler(this.exportPartsToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(172, 6);
            // 
            // recentFilesToolStripMenuItem
            // 
            this.recentFilesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.name1ToolStripMenuItem});
            this.recentFilesToolStripMenuItem.Name = "recentFilesToolStripMenuItem";
            this.recentFilesToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            this.recentFilesToolStripMenuItem.Text = "Recent Files";
            // 
            // name1ToolStripMenuItem
            // 
            this.name1ToolStripMenuItem.Name = "name1ToolStripMenuItem";
            this.name1ToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.name1ToolStripMenuItem.Text = "Name1";
            // 
            // windowsMenu
            // 
            this.windowsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cascadeToolStripMenuItem,
            this.tilelToolStripMenuItem,
            this.closeAllToolStripMenuItem});
            this.windowsMenu.Name = "windowsMenu";
            this.windowsMenu.Size = new System.Drawing.Size(68, 20);
            this.windowsMenu.Text = "&Windows";
            // 
            // cascadeToolStripMenuItem
            // 
            this.cascadeToolStripMenuItem.Name = "cascadeToolStripMenuItem";
            this.cascadeToolStripMenuItem.Size = new System.Drawing.Size(120, 22);
            this.cascadeToolStripMenuItem.Text = "&Cascade";
            this.cascadeToolStripMenuItem.Click += new System.EventHandler(this.CascadeToolStripMenuItem_Click);
            // 
            // tilelToolStripMenuItem
            // 
            this.tilelToolStripMenuItem.Name = "tilelToolStripMenuItem";
            this.tilelToolStripMenuItem.Size = new System.Drawing.Size(120, 22);
            this.tilelToolStripMenuItem.Text = "Tile";
            this.tilelToolStripMenuItem.Click += new System.EventHandler(this.TileMenuItem_Click);
            // 
            // closeAllToolStripMenuItem
            // 
            this.closeAllToolStripMenuItem.Name = "closeAllToolStripMenuItem";
            this.closeAllToolStripMenuItem.Size = new System.Drawing.Size(120, 22);
            this.closeAllToolStripMenuItem.Text = "C&lose All";
            this.closeAllToolStripMenuItem.Click += new System.EventHandler(this.CloseAllToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpOnlineToolStripMenuItem,
            this.aboutToolStripMenuItem1,
            this.licenseToolStripMenuItem1,
            this.checkForUpdateToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // helpOnlineToolStripMenuItem
            // 
            this.helpOnlineToolStripMenuItem.Name = "helpOnlineToolStripMenuItem";
            this.helpOnlineToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.helpOnlineToolStripMenuItem.Text = "Help online";
            this.helpOnlineToolStripMenuItem.Click += new System.EventHandler(this.helpOnlineToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem1
            // 
            this.aboutToolStripMenuItem1.Name = "aboutToolStripMenuItem1";
            this.aboutToolStripMenuItem1.Size = new System.Drawing.Size(165, 22);
            this.aboutToolStripMenuItem1.Text = "About";
            this.aboutToolStripMenuItem1.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // licenseToolStripMenuItem1
            // 
            this.licenseToolStripMenuItem1.Name = "licenseToolStripMenuItem1";
            this.licenseToolStripMenuItem1.Size = new System.Drawing.Size(165, 22);
            this.licenseToolStripMenuItem1.Text = "License";
            this.licenseToolStripMenuItem1.Click += new System.EventHandler(this.licenseToolStripMenuItem_Click);
            // 
            // checkForUpdateToolStripMenuItem
            // 
            this.checkForUpdateToolStripMenuItem.Name = "checkForUpdateToolStripMenuItem";
            this.checkForUpdateToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.checkForUpdateToolStripMenuItem.Text = "Check for update";
            this.checkForUpdateToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemCheckForUpdate_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelVersion});
            this.statusStrip.Location = new System.Drawing.Point(0, 515);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Padding = new System.Windows.Forms.Padding(1, 0, 16, 0);
            this.statusStrip.Size = new System.Drawing.Size(941, 22);
            this.statusStrip.TabIndex = 2;
            this.statusStrip.Text = "StatusStrip";
            // 
            // toolStripStatusLabelVersion
            // 
            this.toolStripStatusLabelVersion.Name = "toolStripStatusLabelVersion";
            this.toolStripStatusLabelVersion.Size = new System.Drawing.Size(45, 17);
            this.toolStripStatusLabelVersion.Text = "Version";
            // 
            // mainRibbon
            // 
            this.mainRibbon.CaptionBarVisible = false;
            this.mainRibbon.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.mainRibbon.Location = new System.Drawing.Point(0, 24);
            this.mainRibbon.Minimized = false;
            this.mainRibbon.Name = "mainRibbon";
            // 
            // 
            // 
            this.mainRibbon.OrbDropDown.BorderRoundness = 8;
            this.mainRibbon.OrbDropDown.Location = new System.Drawing.Point(0, 0);
            this.mainRibbon.OrbDropDown.Name = "";
            this.mainRibbon.OrbDropDown.Size = new System.Drawing.Size(527, 447);
            this.mainRibbon.OrbDropDown.TabIndex = 0;
            this.mainRibbon.OrbVisible = false;
            // 
            // 
            // 
            this.mainRibbon.QuickAccessToolbar.DropDownButtonItems.Add(this.ribbonButton1);
            this.mainRibbon.QuickAccessToolbar.DropDownButtonItems.Add(this.ribbonButton2);
            this.mainRibbon.RibbonTabFont = new System.Drawing.Font("Trebuchet MS", 9F);
            this.mainRibbon.Size = new System.Drawing.Size(941, 122);
            this.mainRibbon.TabIndex = 8;
            this.mainRibbon.Text = "ribbon1";
            // 
            // ribbonButton1
            // 
            this.ribbonButton1.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButton1.Image")));
            this.ribbonButton1.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButton1.LargeImage")));
            this.ribbonButton1.Name = "ribbonButton1";
            this.ribbonButton1.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButton1.SmallImage")));
            // 
            // ribbonButton2
            // 
            this.ribbonButton2.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButton2.Image")));
            this.ribbonButton2.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButton2.LargeImage")));
            this.ribbonButton2.Name = "ribbonButton2";
            this.ribbonButton2.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButton2.SmallImage")));
            // 
            // imageList1
            // 
            this.imageList1.Images.AddRange(Properties.Resources.BlankImages(93));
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
            // imageListButtons
            // 
            this.imageListButtons.Images.AddRange(Properties.Resources.BlankImages(56));
            this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListButtons.Images.SetKeyName(0, "center-alignment.png");
            this.imageListButtons.Images.SetKeyName(1, "circle.png");
            this.imageListButtons.Images.SetKeyName(2, "circle-1.png");
            this.imageListButtons.Images.SetKeyName(3, "circle-2.png");
            this.imageListButtons.Images.SetKeyName(4, "cone.png");
            this.imageListButtons.Images.SetKeyName(5, "corner.png");
            this.imageListButtons.Images.SetKeyName(6, "cube.png");
            this.imageListButtons.Images.SetKeyName(7, "cube-1.png");
            this.imageListButtons.Images.SetKeyName(8, "cube-2.png");
            this.imageListButtons.Images.SetKeyName(9, "cube-3.png");
            this.imageListButtons.Images.SetKeyName(10, "cylinder.png");
            this.imageListButtons.Images.SetKeyName(11, "dimensions.png");
            this.imageListButtons.Images.SetKeyName(12, "exclude.png");
            this.imageListButtons.Images.SetKeyName(13, "fit.png");
            this.imageListButtons.Images.SetKeyName(14, "fullscreen.png");
            this.imageListButtons.Images.SetKeyName(15, "hexagon.png");
            this.imageListButtons.Images.SetKeyName(16, "interface.png");
            this.imageListButtons.Images.SetKeyName(17, "intersection.png");
            this.imageListButtons.Images.SetKeyName(18, "layer.png");
            this.imageListButtons.Images.SetKeyName(19, "layer-1.png");
            this.imageListButtons.Images.SetKeyName(20, "left-alignment.png");
            this.imageListButtons.Images.SetKeyName(21, "move.png");
            this.imageListButtons.Images.SetKeyName(22, "move-1.png");
            this.imageListButtons.Images.SetKeyName(23, "reflection.png");
            this.imageListButtons.Images.SetKeyName(24, "resize.png");
            this.imageListButtons.Images.SetKeyName(25, "right-alignment.png");
            this.imageListButtons.Images.SetKeyName(26, "ring.png");
            this.imageListButtons.Images.SetKeyName(27, "rotate.png");
            this.imageListButtons.Images.SetKeyName(28, "rotate-1.png");
            this.imageListButtons.Images.SetKeyName(29, "scale.png");
            this.imageListButtons.Images.SetKeyName(30, "square.png");
            this.imageListButtons.Images.SetKeyName(31, "square-1.png");
            this.imageListButtons.Images.SetKeyName(32, "squares.png");
            this.imageListButtons.Images.SetKeyName(33, "star.png");
            this.imageListButtons.Images.SetKeyName(34, "surface.png");
            this.imageListButtons.Images.SetKeyName(35, "transform.png");
            this.imageListButtons.Images.SetKeyName(36, "trim.png");
            this.imageListButtons.Images.SetKeyName(37, "unite.png");
            this.imageListButtons.Images.SetKeyName(38, "vertical-alignment.png");
            this.imageListButtons.Images.SetKeyName(39, "vertical-alignment-1.png");
            this.imageListButtons.Images.SetKeyName(40, "check.png");
            this.imageListButtons.Images.SetKeyName(41, "close.png");
            this.imageListButtons.Images.SetKeyName(42, "ribbonButton043.png");
            this.imageListButtons.Images.SetKeyName(43, "ribbonButton044.png");
            this.imageListButtons.Images.SetKeyName(44, "3floppy_mount.ico");
            this.imageListButtons.Images.SetKeyName(45, "3floppy_unmount.ico");
            this.imageListButtons.Images.SetKeyName(46, "iconeplay.jpg");
            this.imageListButtons.Images.SetKeyName(47, "iconestop.jpg");
            this.imageListButtons.Images.SetKeyName(48, "iconemine.jpg");
            this.imageListButtons.Images.SetKeyName(49, "iconeplus.jpg");
            this.imageListButtons.Images.SetKeyName(50, "dialog-clean.png");
            this.imageListButtons.Images.SetKeyName(51, "Down.png");
            this.imageListButtons.Images.SetKeyName(52, "Up.png");
            this.imageListButtons.Images.SetKeyName(53, "Back.png");
            this.imageListButtons.Images.SetKeyName(54, "Forward.png");
            this.imageListButtons.Images.SetKeyName(55, "info.png");
            // 
            // FormMain
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(941, 537);
            this.Controls.Add(this.mainRibbon);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "JD2Cam";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripMenuItem tilelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem windowsMenu;
        private System.Windows.Forms.ToolStripMenuItem cascadeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeAllToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelVersion;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importStepFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem recentFilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem name1ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveProjectAsToolStripMenuItem;
        private System.Windows.Forms.Ribbon mainRibbon;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ImageList imageListButtons;
        private System.Windows.Forms.RibbonButton ribbonButton1;
        private System.Windows.Forms.RibbonButton ribbonButton2;
        private System.Windows.Forms.ToolStripMenuItem importPartsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportPartsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem licenseToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem checkForUpdateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpOnlineToolStripMenuItem;
    }
}
