// Part of the BELTETRA.OCDotNet stand-in: the OCAF/XCAF attribute classes the OCAF browser
// (GALRERIO.Cad.OCAFUtils) lists. Like the rest of the document stand-in they need the real
// kernel and give a plain result: labels have no children and no attributes, nothing is found,
// dumps are empty; a document is open until closed. Never throws.
using System.IO;
using System.Text;

namespace BELTETRA.OCDotNet
{
    public partial class OCStandard_GUID
    {
        /// <summary>
        /// Every GetID and ID in this stub returns a new GUID with one and the same identifier, so
        /// attribute classes cannot be told apart by ID. In the kernel, each attribute class has
        /// its own fixed GUID.
        /// </summary>
        internal string id = "00000000-0000-0000-0000-000000000000";

        /// <summary>Writes the identifier in braces, so its 36 characters start at byte 1.</summary>
        public void ShallowDump(Stream stream)
        {
            var bytes = Encoding.ASCII.GetBytes("{" + id + "}");
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    public partial class OCTDocStd_Document
    {
        private bool closed;
        public bool IsOpened() => !closed;
        public void Close() { closed = true; }
    }

    public partial class OCTDF_Attribute
    {
        public OCStandard_GUID ID() => new OCStandard_GUID();
    }

    public partial class OCTDF_Label
    {
        public bool IsAttribute(OCStandard_GUID id) => false;
        public bool FindAttribute(OCStandard_GUID id, OCTDF_Attribute attribute) => false;
        public int NbAttributes() => 0;
        public void ExtendedDump(Stream stream, OCTDF_IDFilter filter, OCTDF_AttributeIndexedMap map) { }
    }

    public partial class OCTDF_ChildIterator
    {
        public OCTDF_ChildIterator(OCTDF_Label label, bool allLevels) { }
        public bool More() => false;
        public void Next() { }
        public OCTDF_Label Value() => new OCTDF_Label();
    }

    public partial class OCTDF_AttributeIndexedMap
    {
        public OCTDF_AttributeIndexedMap(int size) { }
        public int Extent() => 0;
        public OCTDF_Attribute FindKey(int index) => null;
    }

    public partial class OCTDF_IDFilter
    {
        public OCTDF_IDFilter(bool ignoreAll) { }
        public void IgnoreAll(bool ignore) { }
    }

    public partial class OCTDataStd_TreeNode : OCTDF_Attribute
    {
        public static OCStandard_GUID GetDefaultTreeID() => new OCStandard_GUID();
        public static bool Find(OCTDF_Label label, OCTDataStd_TreeNode node) => false;
        public bool HasNext() => false;
        public OCTDataStd_TreeNode Next() => null;
    }

    public partial class OCXCAFDoc_Color : OCTDF_Attribute
    {
        public static OCStandard_GUID GetID() => new OCStandard_GUID();
        /// <summary>
        /// The three values are left as they were passed in, while the kernel writes the colour's
        /// red, green and blue into them.
        /// </summary>
        public void GetRGB(ref double r, ref double g, ref double b) { }
    }

    public partial class OCXCAFDoc_ColorTool : OCTDF_Attribute
    {
        public static OCStandard_GUID GetID() => new OCStandard_GUID();
        public bool IsSet(OCTopoDS_Shape shape, OCXCAFDoc_ColorType type) => false;
        public bool GetColor(OCTopoDS_Shape shape, OCXCAFDoc_ColorType type, OCQuantity_Color color) => false;
        public bool GetColor(OCTDF_Label label, OCQuantity_Color color) => false;
    }

    public partial class OCXCAFDoc_ShapeTool
    {
        public static bool IsReference(OCTDF_Label label) => false;
        public static bool IsCompound(OCTDF_Label label) => false;
        public static bool IsSimpleShape(OCTDF_Label label) => false;
    }

    public partial class OCXCAFDoc_ShapeMapTool : OCTDF_Attribute { public static OCStandard_GUID GetID() => new OCStandard_GUID(); }
    public partial class OCTDataStd_Name : OCTDF_Attribute { }
    public partial class OCXCAFDoc_Material : OCTDF_Attribute { public static OCStandard_GUID GetID() => new OCStandard_GUID(); }
    public partial class OCTDataStd_AsciiString : OCTDF_Attribute { public static OCStandard_GUID GetID() => new OCStandard_GUID(); }
    public partial class OCTDataStd_Comment : OCTDF_Attribute { public static OCStandard_GUID GetID() => new OCStandard_GUID(); }
    public partial class OCTDataStd_Integer : OCTDF_Attribute { public static OCStandard_GUID GetID() => new OCStandard_GUID(); }
    public partial class OCTDataStd_Relation : OCTDF_Attribute { public static OCStandard_GUID GetID() => new OCStandard_GUID(); }
    public partial class OCTDF_TagSource : OCTDF_Attribute { public static OCStandard_GUID GetID() => new OCStandard_GUID(); }
    public partial class OCTNaming_NamedShape : OCTDF_Attribute { public static OCStandard_GUID GetID() => new OCStandard_GUID(); }
    public partial class OCXCAFDoc_DimTolTool : OCTDF_Attribute { public static OCStandard_GUID GetID() => new OCStandard_GUID(); }
    public partial class OCXCAFDoc_LayerTool : OCTDF_Attribute { public static OCStandard_GUID GetID() => new OCStandard_GUID(); }
    public partial class OCXCAFDoc_DimTol : OCTDF_Attribute { public static OCStandard_GUID GetID() => new OCStandard_GUID(); }
    public partial class OCXCAFDoc_Datum : OCTDF_Attribute { public static OCStandard_GUID GetID() => new OCStandard_GUID(); }
    public partial class OCXCAFDoc_MaterialTool : OCTDF_Attribute { public static OCStandard_GUID GetID() => new OCStandard_GUID(); }
    public partial class OCXCAFDoc_Location : OCTDF_Attribute { public static OCStandard_GUID GetID() => new OCStandard_GUID(); }
}
