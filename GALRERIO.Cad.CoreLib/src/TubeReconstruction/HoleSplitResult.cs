/*
 * Collects the outcome of splitting a hole: the inner and outer splits, the resulting hole shapes
 * and wires, the reconstructed side shell, the cutting shapes, and a success flag with a failure
 * description.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
namespace GALRERIO.Cad.CoreLib.TubeReconstruction;
public class HoleSplitResult
{
	public SplitResult SplitterInner;

	public SplitResult SplitterOuter;

	public OCTopoDS_Shape HoleShape;

	public OCTopoDS_Shape HoleShapeInner;

	public OCTopoDS_Shape HoleShapeOuter;

	public SideShellResult ReconstructedSideShell;

	public OCTopoDS_Shape Wires;

	public OCTopoDS_Wire WireIn;

	public OCTopoDS_Wire OppositeWire;

	public OCTopoDS_Wire HoleWire;

	public bool IsDone;

	public string FailureDescription;

	public List<OCTopoDS_Shape> CuttingShapes = new List<OCTopoDS_Shape>();
}
