/*
 * Caches indexed maps of a shape's vertices, edges, wires and faces and exposes each map as a
 * typed sequence. Setting Shape to a different value rebuilds all four maps together, and setting
 * it to null sets all four to null. The maps therefore always belong to the current shape.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace SOLSAREL.ImportView
{
  public class ShapeMaps
  {
    public IEnumerable<OCTopoDS_Vertex> Vertices => VerticesMap.IterateMap<OCTopoDS_Vertex>();

    public OCTopTools_IndexedMapOfShape VerticesMap { get; private set; }

    public IEnumerable<OCTopoDS_Edge> Edges => EdgesMap.IterateMap<OCTopoDS_Edge>();

    public OCTopTools_IndexedMapOfShape EdgesMap { get; private set; }

    public IEnumerable<OCTopoDS_Wire> Wires => WiresMap.IterateMap<OCTopoDS_Wire>();

    public OCTopTools_IndexedMapOfShape WiresMap { get; private set; }

    public IEnumerable<OCTopoDS_Face> Faces => FacesMap.IterateMap<OCTopoDS_Face>();

    public OCTopTools_IndexedMapOfShape FacesMap { get; private set; }

    /// <summary>
    /// True once a non-null shape has been assigned.
    /// </summary>
    public bool HasHape => shape != null;


    private OCTopoDS_Shape shape;

    public OCTopoDS_Shape Shape
    {
      get => shape; set
      {
        // Assigning the current shape again keeps the existing maps without rebuilding them.
        if (shape != value)
        {
          shape = value;
          if (shape!=null)
          {

            VerticesMap = shape.MapVertex();
            EdgesMap = shape.MapEdges();
            WiresMap = shape.MapWires();
            FacesMap = shape.MapFaces();
          }
          else
          {
            VerticesMap = null;
            EdgesMap = null;
            WiresMap = null;
            FacesMap = null;
          }
        }
      }
    }
  }
}
