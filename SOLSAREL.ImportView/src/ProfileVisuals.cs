/*
 * Base for profile overlays: each instance draws into its own child node, found or created under
 * the parent with the instance as subject, which Clear empties. Subclasses override UpdateVisuals.
 */
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;

namespace SOLSAREL.ImportView
{
  public class ProfileVisuals
  {
    protected VisualNode parentNode;
    public ProfileVisuals(VisualNode parentNode)
    {
      this.parentNode = parentNode;
    }

    protected VisualNode GetVisuals()
    {
      return parentNode.GetOrCreateNodeBySubject(this);
    }

    public virtual void UpdateVisuals(CrossSectionInfo result)
    {
    }

    public void Clear()
    {
      GetVisuals().Clear() ;
    }
  }
}
