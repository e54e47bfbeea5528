/*
 * Debug hooks: the direction overload does nothing, and the transform overload serializes the
 * transform and discards the result.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
namespace GALRERIO.Cad.CoreLib.Tubes;
public static class DebugExtensions
{
	public static void DebugPrint(string label, OCgp_Dir dir)
	{
	}

	public static void DebugPrint(string label, OCgp_Trsf trsf)
	{
		CCUtils.TransformSerialize.ToArray(trsf);
	}
}
