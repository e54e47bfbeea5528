/*
 * Chooses between DXF-imported wires and text-generated wires.
 */
namespace SOLSAREL.CamViewBase {
	
	public enum WireOnContourType {
		Dxf,
		Text
	}
}
