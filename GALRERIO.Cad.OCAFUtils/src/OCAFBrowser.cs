/*
 * Loads a STEP file into a document, shows its label hierarchy as a checkable tree, lists the
 * attributes and shape flags of the clicked label, and draws the checked shapes in an embedded 3D
 * view. Setting FileName reads the file and assigns Document. The Document setter releases the old
 * document and rebuilds the tree through FillTree and the mutually recursive AddNode and
 * AddChildren, which attach a TreeNodeInfo to each node's Tag. Checking a node cascades the state
 * to its subtree through SetChecked, guarded by the _update counter, and UpdateCheckedShapes then
 * collects the distinct checked shapes and redraws them. Picks in the 3D view come back through
 * the visualizer event and select the matching tree node, while GetShapes and GetCompoundShape
 * give callers the current checked set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.OCAFUtils
{
    public partial class OCAFBrowser : UserControl
    {
        /// <summary>
        /// When true, DisposeDocument closes the document, if it is still open, before dropping it;
        /// when false, the reference is only cleared. The constructor starts at false, and the
        /// FileName setter sets it to true after loading, because that document was created here.
        /// </summary>
        public bool IsDocumentOwner { get; set; }

        private OCTDocStd_Document _document;
        private View3D view3D1;
        private ViewPanel _panel = null;
        /// <summary>
        /// Color tool taken from the first label shown by ShowLabelInfo that carries one. It is
        /// kept from then on and used to look up label and shape colors for later labels, including
        /// labels without their own tool.
        /// </summary>
        private OCXCAFDoc_ColorTool TheColorTool;
        /// <summary>
        /// Null until UpdateCheckedShapes first runs; after that, a fresh list of distinct checked
        /// shape nodes in tree order, read by HasSelectedShapes, GetShapes and GetCompoundShape.
        /// </summary>
        List<TreeNodeInfo> _checkedShapes = null;
        private ObjectVisualizer Visualizer { get; set; }

        #region ShowStepOcafTree-Function

        /// <summary>
        /// Entry point that opens the browser on a STEP file in a modal window.
        /// </summary>
        public static void ShowStepOcafTree(string filename)
        {
            try
            {
                    ShowOcafTree(filename);
            }
            catch
            { }
        }

        /// <summary>
        /// Reads a STEP file into a new document with name, color, layer and property transfer
        /// switched on, so the tree can show label names and AddNode can pick up surface colors.
        /// </summary>
        private static OCTDocStd_Document DocumentFromFile(string filename)
        {
            OCSTEPCAFControl_Reader reader = new OCSTEPCAFControl_Reader();
            reader.SetNameMode(true);
            reader.SetColorMode(true);
            reader.SetLayerMode(true);
            reader.SetPropsMode(true);
            OCTDocStd_Document doc = new OCTDocStd_Document(new OCTCollection_ExtendedString("storageformat"));
            reader.Perform(filename, doc);
            return doc;
        }

        /// <summary>
        /// Setting FileName loads the document and fills the tree before ShowDialog blocks until
        /// the window closes. The using block then disposes the form and, with it, the hosted
        /// browser.
        /// </summary>
        private static void ShowOcafTree(string filename)
        {
            using (System.Windows.Forms.Form f = new System.Windows.Forms.Form())
            {
                OCAFBrowser oc = new OCAFBrowser();
                oc.Dock = DockStyle.Fill;
                f.Controls.Add(oc);
                oc.FileName = filename;
                oc.IsDocumentOwner = true;
                f.ShowDialog();
            }
        }
        #endregion

        /// <summary>
        /// InitializeComponent must run first so that splitContainer1 exists. CreateView then
        /// builds the 3D view that the ViewPanel wraps, and the panel fills the left pane of the
        /// outer splitter.
        /// </summary>
        public OCAFBrowser()
        {
            IsDocumentOwner = false;
            InitializeComponent();

            CreateView();

            _panel = new ViewPanel();
            _panel.InitializePanel(view3D1);
            _panel.Dock = DockStyle.Fill;
            splitContainer1.Panel1.Controls.Add(_panel);
        }

        /// <summary>
        /// Creates the 3D view and registers a single ObjectVisualizer on it. UpdateCheckedShapes
        /// draws through this visualizer, and its ObjectsSelected event feeds picks back to the
        /// tree.
        /// </summary>
        private void CreateView()
        {
            view3D1 = new View3D();
            view3D1.GridVisible = false;
            view3D1.HasGradientBackGround = false;
            view3D1.BackColor = Color.FromArgb(228, 231, 236);
            view3D1.IsWireView = false;
            view3D1.Location = new System.Drawing.Point(0, 0);
            view3D1.Name = "view3D1";
            view3D1.PerspectiveView = false;
            view3D1.ShowCoordinates = false;
            view3D1.ShowVertices = true;
            view3D1.Size = new System.Drawing.Size(310, 234);
            view3D1.TabIndex = 0;
            view3D1.TriedronVisible = true;
            view3D1.ZoomFactor = 2;
            view3D1.Dock = DockStyle.Fill;

            Visualizer = new ObjectVisualizer();
            view3D1.AddVisualizer(Visualizer);
            Visualizer.ObjectsSelected += _visualizer_ObjectsSelected;
        }

        /// <summary>
        /// Only the first picked object is used. If its subject is a TreeNodeInfo, which is the key
        /// UpdateCheckedShapes passes to GetOrCreateNodeBySubject, the matching tree node is
        /// selected and scrolled into view. Changing the selection raises AfterSelect, which
        /// refreshes the info list and redraws.
        /// </summary>
        void _visualizer_ObjectsSelected(object sender, VisualizerEventArgs arg)
        {
            if (arg.SelectedObjects.Length > 0)
            {
                SelectedObjectInfo oi = arg.SelectedObjects[0];
                if (oi.SelectedObject is TreeNodeInfo)
                {
                    TreeNodeInfo tni = oi.SelectedObject as TreeNodeInfo;
                    treeView1.SelectedNode = tni.Node;
                    tni.Node.EnsureVisible();
                    // Keeps the highlight visible while focus stays in the 3D view.
                    treeView1.HideSelection = false;
                }
            }
            else
            {
                // An empty pick clears the tree selection, so the redraw paints no shape green.
                treeView1.SelectedNode = null;
                UpdateCheckedShapes();
            }
        }

        /// <summary>
        /// Only an owned document that is still open is closed here; a document supplied from
        /// outside is left open for its owner, and the field is cleared in both cases.
        /// </summary>
        void DisposeDocument()
        {
            if (_document != null)
            {
                if (IsDocumentOwner)
                {
                    if (_document.IsOpened())
                        _document.Close();
                }
                _document = null;
            }
        }

        /// <summary>
        /// Assigning a different document releases the old one and then rebuilds the tree and
        /// clears the view. Assigning the same instance does nothing, and null leaves an empty
        /// tree.
        /// </summary>
        public OCTDocStd_Document Document
        {
            get { return _document; }
            set
            {
                if (_document != value)
                {
                    DisposeDocument();
                    _document = value;
                    FillTree();
                }
            }
        }

        /// <summary>
        /// Clears drawn shapes and tree nodes, then builds the whole hierarchy from the main label
        /// through AddNode and expands every level.
        /// </summary>
        void FillTree()
        {
            if (Visualizer != null)
            {
                Visualizer.RemoveAll();
            }
            treeView1.Nodes.Clear();
            if (Document != null)
            {
                OCTDF_Label l = Document.Main();
                AddNode(l, null);
                treeView1.ExpandAll();
            }
        }

        /// <summary>
        /// Uses the label's Name attribute when there is one; otherwise it falls back to the tag,
        /// so an unnamed label with tag 3 shows as "Node: 3".
        /// </summary>
        private string GetLabelString(OCTDF_Label l)
        {
            String res = null;
            if (l.HasAttribute())
            {
                OCTDataStd_Name name1 = new OCTDataStd_Name();
                if (l.FindAttribute(OCTDataStd_Name.GetID(), name1))
                {
                    res = name1.Get().ToExtString();
                }
            }
            if (res == null)
            {
                res = "Node: " + l.Tag().ToString();
            }
            return res;
        }

        /// <summary>
        /// AddNode and this method call each other, so every label below the start label becomes a
        /// tree node, nested as in the document and in the iterator's order.
        /// </summary>
        void AddChildren(OCTDF_Label l, TreeNode parent)
        {
            OCTDF_ChildIterator it = new OCTDF_ChildIterator(l, false);
            while (it.More())
            {
                OCTDF_Label cl = it.Value();
                AddNode(cl, parent);
                it.Next();
            }
        }

        /// <summary>
        /// Chooses the icon index into imageList1: 0 for a free shape, 2 for a shape that is not
        /// free, and 1 for any label that is not a shape.
        /// </summary>
        private int GetImageIndex(OCTDF_Label l)
        {
            if (OCXCAFDoc_ShapeTool.IsShape(l))
            {
                if (OCXCAFDoc_ShapeTool.IsFree(l))
                    return 0;
                else
                    return 2;
            }
            else
                return 1;
        }

        /// <summary>
        /// Builds a TreeNodeInfo that caches whether the label is a shape, whether it is free, its
        /// shape and, when one is set, its surface color; otherwise Color keeps its gray default.
        /// The info is linked both ways, through info.Node and n.Tag, so tree events and visualizer
        /// picks can move between node and label.
        /// </summary>
        private void AddNode(OCTDF_Label l, TreeNode parent)
        {
            TreeNodeInfo info = new TreeNodeInfo();
            info.Label = l;
            // The color tool is looked up again from the label's root for every node.
            OCXCAFDoc_ColorTool tool = OCXCAFDoc_DocumentTool.ColorTool(l.Root());
            info.IsShape = OCXCAFDoc_ShapeTool.IsShape(l);
            info.IsFree = OCXCAFDoc_ShapeTool.IsFree(l);
            if (info.IsShape)
            {
                info.Shape = OCXCAFDoc_ShapeTool.GetShape(l);
            }

            if (info.Shape != null && tool != null && tool.IsSet(info.Shape, OCXCAFDoc_ColorType.XCAFDoc_ColorSurf))
            {
                OCQuantity_Color c = new OCQuantity_Color();
                tool.GetColor(info.Shape, OCXCAFDoc_ColorType.XCAFDoc_ColorSurf, c);
                double r = 0, g = 0, b = 0;
                c.Values(ref r, ref g, ref b, OCQuantity_TypeOfColor.Quantity_TOC_RGB);
                info.Color = OCColors.ToColor(c);
            }

            TreeNode n;
            // A null parent means the main label, which becomes the single root node.
            if (parent == null)
                n = treeView1.Nodes.Add(GetLabelString(l));
            else
                n = parent.Nodes.Add(GetLabelString(l));
            info.Node = n;
            n.Tag = info;

            int imageIndex = GetImageIndex(l);
            n.ImageIndex = imageIndex;
            n.SelectedImageIndex = imageIndex;

            // Children are added only after this node exists, so they can be nested under it.
            AddChildren(l, n);
        }

        /// <summary>
        /// If the label has an attribute with this GUID, it is loaded into att. The caller passes
        /// att in and may read it afterwards, as ShowLabelInfo does with the color attribute. A
        /// Name attribute is listed with its text, any other attribute only by its display name.
        /// Returns whether the attribute was found.
        /// </summary>
        private bool ShowAttribIfExist(OCTDF_Label l, OCStandard_GUID guid, string name,
                       OCTDF_Attribute att)
        {
            bool res = false;
            if (l.IsAttribute(guid))
            {
                if (l.FindAttribute(guid, att))
                {
                    res = true;
                    if (att is OCTDataStd_Name)
                    {
                        String s = (att as OCTDataStd_Name).Get().ToExtString();
                        listBox1.Items.Add(name + " : " + s);
                    }
                    else
                    {
                        listBox1.Items.Add(name);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Dumps the GUID into a memory stream, then reads 36 bytes, starting after the first byte,
        /// as text in the system default encoding.
        /// </summary>
        String IdToString(OCStandard_GUID guid)
        {
            MemoryStream ms = new MemoryStream();
            guid.ShallowDump(ms);
            byte[] data = ms.GetBuffer();
            String res = System.Text.Encoding.Default.GetString(data, 1, 36);

            return res;
        }

        /// <summary>
        /// Clicking refreshes the info list even on a node that is already selected, where
        /// AfterSelect does not fire.
        /// </summary>
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNodeInfo info = (e.Node.Tag as TreeNodeInfo);
            ShowLabelInfo(info.Label);
        }

        /// <summary>
        /// Rebuilds the info list for one label in a fixed order: one line per attribute found by
        /// the extended dump, then the dump text split into pieces, then the attribute count and
        /// named attributes with colors, then the shape flags. A null label leaves the list empty.
        /// </summary>
        private void ShowLabelInfo(OCTDF_Label l)
        {
            listBox1.Items.Clear();
            if (l == null)
                return;
            bool bShape = OCXCAFDoc_ShapeTool.IsShape(l);
            bool bRef = OCXCAFDoc_ShapeTool.IsReference(l);
            bool bSub = OCXCAFDoc_ShapeTool.IsSubShape(l);
            bool bAssembly = OCXCAFDoc_ShapeTool.IsAssembly(l);
            bool bCompound = OCXCAFDoc_ShapeTool.IsCompound(l);
            bool bComponent = OCXCAFDoc_ShapeTool.IsComponent(l);
            bool bSubShape = OCXCAFDoc_ShapeTool.IsSubShape(l);
            bool bFree = OCXCAFDoc_ShapeTool.IsFree(l);
            bool bSimpleShape = OCXCAFDoc_ShapeTool.IsSimpleShape(l);

            MemoryStream ms = new MemoryStream();
            OCTDF_AttributeIndexedMap map = new OCTDF_AttributeIndexedMap(1);
            OCTDF_IDFilter filter = new OCTDF_IDFilter(true);
            filter.IgnoreAll(false);

            // ExtendedDump writes text into ms and fills map with the label's attributes; the map
            // is then read with indexes 1 through Extent().
            l.ExtendedDump(ms, filter, map);
            int nAtt = 0;
            for (int i = 1; i <= map.Extent(); i++)
            {
                OCTDF_Attribute att = map.FindKey(i);
                // nAtt numbers the lines from zero, so they read ID[0], ID[1] and so on.
                String id = IdToString(att.ID());
                listBox1.Items.Add(String.Format("ID[{0}] :  {1} ( {2} ) ", nAtt++, id, att.ToString()));

                if (att is OCTDataStd_TreeNode)
                {
                    OCTDataStd_TreeNode tn = att as OCTDataStd_TreeNode;
                    while (tn.HasNext())
                    {
                        tn = tn.Next();
                    }
                }
            }

            // The dump text is split at each '#' character, and each piece becomes its own list
            // line.
            String[] lines = System.Text.Encoding.UTF8.GetString(ms.GetBuffer()).Split('#');

            foreach (String s in lines)
            {
                listBox1.Items.Add(s);
            }

            // Attribute details are listed only when the label has attributes; the property flags
            // at the end are listed in either case.
            if (l.HasAttribute())
            {
                listBox1.Items.Add("Nr of attributes: " + l.NbAttributes().ToString());

                OCXCAFDoc_Color c = new OCXCAFDoc_Color();
                OCXCAFDoc_ColorTool t = new OCXCAFDoc_ColorTool();

                // c and t are reset to null when absent, so the later steps only read attributes
                // that were actually loaded.
                if (!ShowAttribIfExist(l, OCXCAFDoc_Color.GetID(), "Color", c))
                    c = null;
                if (!ShowAttribIfExist(l, OCXCAFDoc_ColorTool.GetID(), "Color tool", t))
                    t = null;

                ShowAttribIfExist(l, OCXCAFDoc_Material.GetID(), "Material", new OCXCAFDoc_Material());
                ShowAttribIfExist(l, OCTDataStd_AsciiString.GetID(), "String", new OCTDataStd_AsciiString());
                ShowAttribIfExist(l, OCTDataStd_Comment.GetID(), "Comment", new OCTDataStd_Comment());
                ShowAttribIfExist(l, OCTDataStd_Name.GetID(), "Name", new OCTDataStd_Name());
                ShowAttribIfExist(l, OCTDataStd_Integer.GetID(), "Integer", new OCTDataStd_Integer());
                ShowAttribIfExist(l, OCTDataStd_Relation.GetID(), "Relation", new OCTDataStd_Relation());

                ShowAttribIfExist(l, OCTDF_TagSource.GetID(), "TagSource", new OCTDF_TagSource());
                ShowAttribIfExist(l, OCTNaming_NamedShape.GetID(), "Named Shape", new OCTNaming_NamedShape());
                ShowAttribIfExist(l, OCXCAFDoc_DimTolTool.GetID(), "Dim tol tool", new OCXCAFDoc_DimTolTool());
                ShowAttribIfExist(l, OCXCAFDoc_LayerTool.GetID(), "Layer tool", new OCXCAFDoc_LayerTool());
                ShowAttribIfExist(l, OCXCAFDoc_DimTol.GetID(), "Dim tol", new OCXCAFDoc_DimTol());
                ShowAttribIfExist(l, OCXCAFDoc_Datum.GetID(), "Datum", new OCXCAFDoc_Datum());
                ShowAttribIfExist(l, OCXCAFDoc_MaterialTool.GetID(), "Material tool", new OCXCAFDoc_MaterialTool());
                ShowAttribIfExist(l, OCXCAFDoc_Location.GetID(), "Location tool", new OCXCAFDoc_Location());

                ShowAttribIfExist(l, OCXCAFDoc_ShapeMapTool.GetID(), "OCXCAFDoc_ShapeMapTool", new OCXCAFDoc_ShapeMapTool());
                ShowAttribIfExist(l, OCTDataStd_TreeNode.GetDefaultTreeID(), "OCTDataStd_TreeNode", new OCTDataStd_TreeNode());
                OCTDataStd_TreeNode tn = new OCTDataStd_TreeNode();
                if (OCTDataStd_TreeNode.Find(l, tn))
                {
                    listBox1.Items.Add("OCTDataStd_TreeNode: ");
                    while (tn.HasNext())
                    {
                        tn = tn.Next();
                    }
                }

                if (c != null)
                {
                    double r = 0, g = 0, b = 0;
                    c.GetRGB(ref r, ref g, ref b);
                    listBox1.Items.Add(String.Format("Color: R={0} G={1} B={2}", r, g, b));
                }

                if (t != null && TheColorTool == null)
                    TheColorTool = t;

                OCTopoDS_Shape s = null;
                if (OCXCAFDoc_ShapeTool.IsShape(l))
                {
                    s = OCXCAFDoc_ShapeTool.GetShape(l);
                }

                // The label color is listed if the tool returns one. For a shape, the surface
                // color is checked with IsSet before it is read, while the generic color depends
                // only on the value GetColor returns.
                if (TheColorTool != null)
                {
                    OCQuantity_Color color = new OCQuantity_Color();
                    if (TheColorTool.GetColor(l, color))
                    {
                        double r = 0, g = 0, b = 0;
                        color.Values(ref r, ref g, ref b, OCQuantity_TypeOfColor.Quantity_TOC_RGB);
                        listBox1.Items.Add(String.Format("Color of label: R={0} G={1} B={2}", r, g, b));
                    }

                    if (s != null)
                    {
                        if (TheColorTool.IsSet(s, OCXCAFDoc_ColorType.XCAFDoc_ColorSurf))
                        {
                            TheColorTool.GetColor(s, OCXCAFDoc_ColorType.XCAFDoc_ColorSurf, color);
                            double r = 0, g = 0, b = 0;
                            color.Values(ref r, ref g, ref b, OCQuantity_TypeOfColor.Quantity_TOC_RGB);
                            listBox1.Items.Add(String.Format("Color of shape: R={0} G={1} B={2}", r, g, b));
                        }
                        if (TheColorTool.GetColor(s, OCXCAFDoc_ColorType.XCAFDoc_ColorGen, color))
                        {
                            double r = 0, g = 0, b = 0;
                            color.Values(ref r, ref g, ref b, OCQuantity_TypeOfColor.Quantity_TOC_RGB);
                            listBox1.Items.Add(String.Format("Color of shape: R={0} G={1} B={2}", r, g, b));
                        }

                    }
                }
            }

            // A blank line separates the attribute details from the flags computed at the start.
            listBox1.Items.Add(" ");
            listBox1.Items.Add("Props:");
            listBox1.Items.Add("isShape: " + bShape.ToString());
            listBox1.Items.Add("isRef: " + bRef.ToString());
            listBox1.Items.Add("isSub: " + bSub.ToString());
            listBox1.Items.Add("isAssembly: " + bAssembly.ToString());
            listBox1.Items.Add("isCompound: " + bCompound.ToString());
            listBox1.Items.Add("IsComponent: " + bComponent.ToString());
            listBox1.Items.Add("IsSubShape: " + bSubShape.ToString());
            listBox1.Items.Add("IsFree: " + bFree.ToString());
            listBox1.Items.Add("IsSimpleShape: " + bSimpleShape.ToString());

        }

        /// <summary>
        /// A linear search that compares with IsSame, so two tree nodes that refer to the same
        /// shape count as duplicates; non-shape entries are skipped.
        /// </summary>
        static bool ContainsSameShape(List<TreeNodeInfo> shapes, OCTopoDS_Shape shape)
        {
            foreach (TreeNodeInfo n in shapes)
            {
                if (n.IsShape)
                {
                    if (n.Shape.IsSame(shape))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null, not an empty array, when nothing is checked; otherwise the shapes in tree
        /// order as they stood at the last UpdateCheckedShapes.
        /// </summary>
        public OCTopoDS_Shape[] GetShapes()
        {
            if (!HasSelectedShapes)
                return null;

            List<OCTopoDS_Shape> shapes = new List<OCTopoDS_Shape>();
            foreach (TreeNodeInfo n in _checkedShapes)
            {
                shapes.Add(n.Shape);
            }
            return shapes.ToArray();
        }

        /// <summary>
        /// Puts every checked shape, in tree order, into a new compound; returns null when nothing
        /// is checked.
        /// </summary>
        public OCTopoDS_Shape GetCompoundShape()
        {
            if (!HasSelectedShapes)
                return null;

            OCBRep_Builder builder = new OCBRep_Builder();
            OCTopoDS_Compound shape = new OCTopoDS_Compound();
            builder.MakeCompound(shape);
            foreach (TreeNodeInfo n in _checkedShapes)
            {
                builder.Add(shape, n.Shape);
            }
            return shape;
        }

        /// <summary>
        /// Refers to checked nodes, not the tree selection, and is false until UpdateCheckedShapes
        /// has run once.
        /// </summary>
        public bool HasSelectedShapes
        {
            get { return _checkedShapes != null && _checkedShapes.Count > 0; }
        }

        /// <summary>
        /// Rebuilds the checked set from scratch and redraws it between BeginUpdate and EndUpdate,
        /// so the view refreshes once. Each shape is keyed by its TreeNodeInfo, which lets the pick
        /// handler map a clicked shape back to its node. The selected node's shape is drawn green;
        /// the others use their surface color or gray.
        /// </summary>
        private void UpdateCheckedShapes()
        {
            Visualizer.View.BeginUpdate();
            Visualizer.RemoveAll();
            _checkedShapes = new List<TreeNodeInfo>();
            // Only the first root node is walked, since FillTree adds a single root for the main
            // label; with an empty tree no shapes are collected.
            if (treeView1.Nodes.Count > 0)
                AddShapes(treeView1.Nodes[0], _checkedShapes);
            foreach (TreeNodeInfo n in _checkedShapes)
            {
                Color c = (n.Node.IsSelected ? Color.Green : n.Color);
                VisualNode node = Visualizer.GetOrCreateNodeBySubject(n);
                node.AddShape(n.Shape, c);
                node.Show();
            }
            Visualizer.View.EndUpdate();
        }

        /// <summary>
        /// Hiding the info list sets the top pane to 34 pixels; showing it sets the top pane to
        /// 100.
        /// </summary>
        public bool InfoPanelVisible
        {
            get
            {
                return listBox1.Visible;
            }
            set
            {
                listBox1.Visible = value;
                if (!listBox1.Visible)
                    splitContainer2.SplitterDistance = 34;
                else
                    splitContainer2.SplitterDistance = 100;


            }
        }

        /// <summary>
        /// Get shape from tree node
        /// One shape exists only once -> duplicates no regarded
        /// </summary>
        /// <param name="n"></param>
        /// <param name="shapes"></param>
        private void AddShapes(TreeNode n, List<TreeNodeInfo> shapes)
        {
            // A checked node that is not a shape adds nothing itself. Children of every node are
            // still visited, so a checked shape under unchecked parents is still included.
            if (n.Checked)
            {
                TreeNodeInfo tn = n.Tag as TreeNodeInfo;
                if (tn.IsShape)
                {
                    if (!ContainsSameShape(shapes, tn.Shape))
                    {
                        shapes.Add(tn);
                    }
                }
            }
            foreach (TreeNode child in n.Nodes)
            {
                AddShapes(child, shapes);
            }
        }

        /// <summary>
        /// A new selection changes both the info list and which shape is green, so the whole view
        /// is redrawn.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNodeInfo info = (e.Node.Tag as TreeNodeInfo);
            ShowLabelInfo(info.Label);
            UpdateCheckedShapes();
        }

        /// <summary>
        /// Guards against re-entry. SetChecked changes Checked on the node and each descendant, and
        /// each change raises AfterCheck again. While the counter is above zero, those nested
        /// events return at once, so the cascade and the redraw run once for each check the user
        /// makes.
        /// </summary>
        int _update = 0;

        /// <summary>
        /// Data attached to TreeNode.Tag for each node. Color stays gray unless AddNode finds a
        /// surface color for the shape.
        /// </summary>
        private class TreeNodeInfo
        {
            public TreeNode Node;
            public OCTDF_Label Label;
            public bool IsShape;
            public bool IsFree;
            public OCTopoDS_Shape Shape;
            public System.Drawing.Color Color;
            public TreeNodeInfo()
            {
                Color = System.Drawing.Color.Gray;
            }
        }

        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (_update > 0)
                return;
            _update++;
            // The redraw runs only after the whole subtree carries the new state, so
            // UpdateCheckedShapes sees the final checks.
            SetChecked(e.Node, e.Node.Checked);
            _update--;
            UpdateCheckedShapes();
        }

        /// <summary>
        /// Gives the node and all its descendants the same check state, recursively; the parent's
        /// state is never changed.
        /// </summary>
        void SetChecked(TreeNode n, bool cheked)
        {
            n.Checked = cheked;
            foreach (TreeNode child in n.Nodes)
            {
                SetChecked(child, cheked);
            }
        }

        string _fileName;
        /// <summary>
        /// Setting a different name loads that file at once and takes ownership of the new
        /// document; setting the same name again does not reload.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    Document = DocumentFromFile(_fileName);
                    IsDocumentOwner = true;
                }
            }
        }

        /// <summary>
        /// Cancelling keeps the current document. Otherwise the chosen file replaces it through
        /// FileName, which releases the previous document. The filter label passes through
        /// TR.Translate.
        /// </summary>
        private void buttonAddStepFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            string s = TR.Translate("Step files");
            dlg.Filter = s + "(*.stp *.step)|*.stp;*.step";
            dlg.Multiselect = true;
            if (dlg.ShowDialog() == DialogResult.Cancel)
                return;
            FileName = dlg.FileName;


        }

        /// <summary>
        /// Tears down in order: the designer components, the visualizer, and then, after clearing
        /// _document and the tree, the panel and the 3D view, followed by a forced garbage
        /// collection and a wait for pending finalizers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (Visualizer != null)
                {
                    Visualizer.Dispose();
                    Visualizer = null;
                }
                if (view3D1 != null)
                {
                    // The panel was initialized with view3D1 and is disposed before the view.
                    _panel.Dispose();
                    _document = null;
                    treeView1.Nodes.Clear();
                    view3D1.Dispose();
                    view3D1 = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                Document = null;
            }
            base.Dispose(disposing);
        }
    }
}
