/*
 * Holds one face, draws it in a node keyed to this object, and keeps a copy shifted along the
 * face's normal. Setting Face or Offset to a different value redraws it. The normal is the
 * reversed surface normal taken at the face's mid parameters. For a planar face, the offset face
 * is the face translated by Offset along that normal; for any other surface it is the face itself.
 * GetSurface and GetPlane return the geometry of either face.
 */
using System.Drawing;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View.Visualizers;

namespace SOLSAREL.ImportView
{
  /// <summary>
  /// Содержит грань и может работать с ней
  /// </summary>
  public class FaceVisuals
  {
    private OCTopoDS_Face face;
    private OCTopoDS_Face offsetFace;
    private VisualNode parentNode;
    private Color color;
    private double offset;
    /// <summary>
    /// Null whenever no face is set.
    /// </summary>
    private OCgp_Dir normal;
    public FaceVisuals(VisualNode parentNode, Color color)
    {
      this.parentNode = parentNode;
      this.color = color;
    }

    public OCTopoDS_Face Face
    {
      get => face;
      set
      {
        // Assigning the current face again skips the redraw.
        if (value!= face)
        {
          face = value;
          UpdateVisuals();
        }
      }
    }

    public OCgp_Dir Normal => normal;

    /// <summary>
    /// With offset true this reads offsetFace, which is the unshifted face for non-planar surfaces;
    /// null when no face is set.
    /// </summary>
    public OCGeom_Surface GetSurface(bool offset)
    {
      OCTopoDS_Face aface = face;
      if (offset)
      {
        aface = this.offsetFace;
      }
      if (aface != null)
      {
        return aface.Surface();
      }

      return null;
    }



    /// <summary>
    /// Null when no face is set or the surface is not a plane.
    /// </summary>
    public OCGeom_Plane GetPlane(bool offset)
    {
      return GetSurface(offset) as OCGeom_Plane;
    }

    private void UpdateVisuals()
    {
      var vn = parentNode.GetOrCreateNodeBySubject(this);
      // Cleared before drawing, so the old face disappears and a null face leaves the node empty.
      vn.Clear();
      if (face != null)
      {
        var props = face.GetBRepLPropAtMid();
        normal = props.Normal().Reversed();
        var geom = face.Surface();
        if (geom is OCGeom_Plane pl)
        {
          // Only the stored copy moves, by Offset units along the reversed normal (Offset 2 shifts
          // it 2 units); the drawn shape is still the original face.
          offsetFace = face.Translated(normal.ToVec(Offset), false);
          vn.AddShape(face, color, 0.8);
          vn.Show();
        }
        else
        {
          offsetFace = face;
          vn.AddShape(face, color, 0.8);
          vn.Show();
        }
      }
      else
      {
        normal = null;
        offsetFace = null;
      }
    }

    public double Offset
    {
      get => offset;
      set
      {
        // Exact comparison: only a changed value triggers the redraw.
        if (offset!=value)
        {
          offset = value;
          UpdateVisuals();
        }
      }
    }
  }
}
