/*
 * Renders a cross-section result into this view's visual node: old visuals are cleared on every
 * update, then the section wires and an optional face are drawn and shown.
 */
using GALRERIO.Cad.CCUtils;
using SOLSAREL.Models;

namespace SOLSAREL.ImportView
{
  public class CrossSection : ProfileVisuals 
  {
    public CrossSection(GALRERIO.Cad.View.Visualizers.VisualNode parentNode) : base(parentNode)
    {

    }

    /// <summary>
    /// Draws the section wires and, when present, the filled section face; nothing is drawn when
    /// there are no wires.
    /// </summary>
    public override void UpdateVisuals(CrossSectionInfo result)
    {
      Clear();
      // Clear runs before this check, so a null or wireless result leaves the view empty instead
      // of keeping the previous section.
      if (result == null || !result.HasWires())
        return;
      var visualNode = GetVisuals();
      visualNode.AddWires(result.Wires, System.Drawing.Color.Black, 3);
      var lca = GALRERIO.Cad.CCUtils.OCGP.Located(result.AxisCenter, result.LocationCenter);
      var t = new BELTETRA.OCDotNet.OCgp_Trsf();
      // The displacement maps the section's located frame onto a default-constructed axis system.
      t.SetDisplacement(lca.To3D(), new BELTETRA.OCDotNet.OCgp_Ax3());
      var pfs = new System.Collections.Generic.List<BELTETRA.OCDotNet.OCTopoDS_Wire>();
      foreach (var p in result.Wires)
      {
        pfs.Add(p.TransformShape(t).AsWire());
      }

      var face = result.Face;
      if (face != null)
      {
        visualNode.AddShape(face, System.Drawing.Color.Black);
      }
      visualNode.Show();
    }
  }
}
