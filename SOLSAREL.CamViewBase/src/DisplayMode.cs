/*
 * Enumerates four display modes: Shape, Edges, Wires and Faces.
 */
namespace SOLSAREL.CamViewBase {
	
	public enum DisplayMode {
		Shape,
		Edges,
		Wires,
		Faces
	}
}
