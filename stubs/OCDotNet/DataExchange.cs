// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: STEP reading and writing (STEPControl,
// STEPCAFControl, XSControl, Transfer, Interface) and OCAF/XCAF documents (TDocStd, TDF, TDataStd,
// XCAFDoc). These need the real kernel and give a plain result: no shapes are read (a file that
// exists reads as done and empty), writing reports done without writing, labels are null.
using System.IO;

namespace BELTETRA.OCDotNet
{
    public enum OCIFSelect_ReturnStatus { IFSelect_RetVoid, IFSelect_RetDone, IFSelect_RetError, IFSelect_RetFail, IFSelect_RetStop }
    public enum OCIFSelect_PrintCount { IFSelect_ItemsByEntity }
    public enum OCSTEPControl_StepModelType { STEPControl_AsIs }
    public enum OCXCAFDoc_ColorType { XCAFDoc_ColorGen, XCAFDoc_ColorSurf, XCAFDoc_ColorCurv }

    public partial class OCSTEPControl_Reader
    {
        /// <summary>
        /// Only checks that the file exists, unlike the real STEP reader, which parses it and also
        /// gives an error for a file it cannot read; here any existing file reads as done.
        /// </summary>
        public OCIFSelect_ReturnStatus ReadFile(string fileName) =>
            File.Exists(fileName) ? OCIFSelect_ReturnStatus.IFSelect_RetDone : OCIFSelect_ReturnStatus.IFSelect_RetError;
        public OCXSControl_WorkSession WS() => new OCXSControl_WorkSession();
        public void PrintCheckLoad(bool failsOnly, OCIFSelect_PrintCount mode) { }
        public void PrintCheckTransfer(bool failsOnly, OCIFSelect_PrintCount mode) { }
        /// <summary>
        /// Fixed at zero here, so loops over roots or shapes run no times, whereas the real reader
        /// counts what the loaded file holds.
        /// </summary>
        public int NbRootsForTransfer() => 0;
        public bool TransferRoot(int i) => false;
        public int NbShapes() => 0;
        public OCTopoDS_Shape Shape(int i) => new OCTopoDS_Shape();
    }

    public partial class OCSTEPControl_Writer
    {
        public OCIFSelect_ReturnStatus Transfer(OCTopoDS_Shape shape, OCSTEPControl_StepModelType mode) => OCIFSelect_ReturnStatus.IFSelect_RetDone;
        /// <summary>
        /// Reports done without creating a file, unlike the real writer, which writes the
        /// transferred shapes to disk.
        /// </summary>
        public OCIFSelect_ReturnStatus Write(string fileName) => OCIFSelect_ReturnStatus.IFSelect_RetDone;
    }

    public partial class OCXSControl_WorkSession
    {
        public OCTransfer_TransientProcess MapReader() => new OCTransfer_TransientProcess();
        public OCInterface_InterfaceModel Model() => new OCInterface_InterfaceModel();
    }

    public partial class OCTransfer_TransientProcess
    {
        private int level;
        public int TraceLevel() => level;
        public void SetTraceLevel(int l) => level = l;
    }

    public partial class OCInterface_InterfaceModel
    {
        public int NbEntities() => 0;
        public OCStandard_Transient Value(int i) => new OCStandard_Transient();
    }

    public partial class OCSTEPCAFControl_Reader
    {
        public void SetNameMode(bool on) { }
        public void SetColorMode(bool on) { }
        public void SetLayerMode(bool on) { }
        public void SetPropsMode(bool on) { }
        /// <summary>
        /// Always false here, unlike the real XCAF reader, which fills the document and returns
        /// true when it succeeds.
        /// </summary>
        public bool Perform(string fileName, OCTDocStd_Document doc) => false;
    }

    public partial class OCSTEPCAFControl_Writer
    {
        public void SetNameMode(bool on) { }
        public void SetColorMode(bool on) { }
        public bool Perform(OCTDocStd_Document doc, string fileName) => true;
    }

    public partial class OCTCollection_ExtendedString
    {
        private readonly string text;
        public OCTCollection_ExtendedString(string s) { text = s ?? ""; }
        public string ToExtString() => text;
    }

    public partial class OCStandard_GUID { }

    public partial class OCTDocStd_Document
    {
        public OCTDocStd_Document(OCTCollection_ExtendedString storageFormat) { }
        public OCTDF_Label Main() => new OCTDF_Label();
    }

    public partial class OCTDF_Label
    {
        /// <summary>
        /// Every label is null in this stub, including the one from Main, whereas the real
        /// document's main label is not null.
        /// </summary>
        public bool IsNull() => true;
        public int Tag() => 0;
        public OCTDF_Label Root() => new OCTDF_Label();
        public bool HasAttribute() => false;
        public bool FindAttribute(OCStandard_GUID id, OCTDataStd_Name attribute) => false;
    }

    public partial class OCTDF_LabelSequence
    {
        public int Length() => 0;
        public OCTDF_Label Value(int i) => new OCTDF_Label();
    }

    public partial class OCTDataStd_Name
    {
        public static OCStandard_GUID GetID() => new OCStandard_GUID();
        public static OCTDataStd_Name Set(OCTDF_Label label, OCTCollection_ExtendedString name) => new OCTDataStd_Name();
        public OCTCollection_ExtendedString Get() => new OCTCollection_ExtendedString("");
    }

    public partial class OCXCAFDoc_DocumentTool
    {
        public static OCXCAFDoc_ShapeTool ShapeTool(OCTDF_Label label) => new OCXCAFDoc_ShapeTool();
        public static OCXCAFDoc_ColorTool ColorTool(OCTDF_Label label) => new OCXCAFDoc_ColorTool();
    }

    public partial class OCXCAFDoc_ShapeTool
    {
        public OCTDF_Label AddShape(OCTopoDS_Shape shape, bool makeAssembly = true, bool makePrepare = true) => new OCTDF_Label();
        public OCTDF_Label AddSubShape(OCTDF_Label label, OCTopoDS_Shape shape) => new OCTDF_Label();
        public void GetShapes(OCTDF_LabelSequence labels) { }
        public static OCTopLoc_Location GetLocation(OCTDF_Label label) => new OCTopLoc_Location();
        public static bool IsShape(OCTDF_Label label) => false;
        public static bool IsSubShape(OCTDF_Label label) => false;
        public static bool IsAssembly(OCTDF_Label label) => false;
        public static bool IsComponent(OCTDF_Label label) => false;
        public static bool IsFree(OCTDF_Label label) => false;
        public static bool GetReferredShape(OCTDF_Label label, OCTDF_Label referred) => false;
        public static bool GetComponents(OCTDF_Label label, OCTDF_LabelSequence labels, bool getSubChildren) => false;
        public static OCTopoDS_Shape GetShape(OCTDF_Label label) => new OCTopoDS_Shape();
    }

    public partial class OCXCAFDoc_ColorTool
    {
        public OCTDF_Label AddColor(OCQuantity_Color color) => new OCTDF_Label();
        public void SetColor(OCTDF_Label label, OCQuantity_Color color, OCXCAFDoc_ColorType type) { }
    }

    public partial class OCXCAFDoc_ShapeMapTool
    {
        public static OCXCAFDoc_ShapeMapTool Set(OCTDF_Label label) => new OCXCAFDoc_ShapeMapTool();
        public void SetShape(OCTopoDS_Shape shape) { }
    }
}
