/*
 * Bundles one hole's edge data, side shell, split result and single wire.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
namespace GALRERIO.Cad.CoreLib.TubeReconstruction;
public class HoleData
{
	public EdgesOnHole EdgesOnHole;

	public OCTopoDS_Shape SideShell;

	public HoleSplitResult SplitResult;

	public OCTopoDS_Wire SingleWire;
}
