/*
 * Records one split operation: the section and split tools, the shape split and its splitter, and
 * compounds of the resulting edges, wires and faces, which start empty, plus a success flag.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
namespace GALRERIO.Cad.CoreLib.TubeReconstruction;
public class SplitResult
{
	public OCBRepAlgo_Section SectionTool;

	public OCBRepFeat_SplitShape SplitterTool;

	public OCTopoDS_Shape ShapeToSplit;

	public OCTopoDS_Shape SplitterShape;

	public OCTopoDS_Compound EdgesOnShapeToSplit = OCCBuilder.MakeCompound();

	public OCTopoDS_Compound EdgesOnSplitterShape = OCCBuilder.MakeCompound();

	public OCTopoDS_Compound NewWires = OCCBuilder.MakeCompound();

	public OCTopoDS_Compound NewFaces = OCCBuilder.MakeCompound();

	public bool IsDone;
}
