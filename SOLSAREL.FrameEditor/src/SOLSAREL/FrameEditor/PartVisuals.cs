/*
 * Keeps a list of tube parts and mirrors it as shaded shapes in one colour. The shapes sit under a
 * child node keyed by this instance, and each part has its own sub-node keyed by the part, so Add
 * and Remove keep the list and the view in step. Adding a part twice or removing an absent part
 * does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;

namespace SOLSAREL.FrameEditor
{
  public class PartVisuals
  {
    private VisualNode parentNode;

    public IEnumerable<FETubePart> Parts
    {
      get { return parts; }
    }

    public int Count
    {
      get { return parts.Count; }
    }

    List<FETubePart> parts = new List<FETubePart>();
    /// <summary>
    /// Red is only the initial value, because the constructor always overwrites it.
    /// </summary>
    readonly Color color = Color.Red;

    public PartVisuals(VisualNode parentNode, Color color)
    {
      this.parentNode = parentNode;
      this.color = color;
    }

    private VisualNode Node
    {
      get { return parentNode.GetOrCreateNodeBySubject(this); }
    }

    public void Add(FETubePart part)
    {
      if (!Contains(part))
      {
        parts.Add(part);
        var partNode = Node.GetOrCreateNodeBySubject(part);
        partNode.AddShape(part.Shape, color, 0.8);
        partNode.Show();
      }
    }

    public void Remove(FETubePart part)
    {
      if (Contains(part))
      {
        parts.Remove(part);
        // The node exists because Add created it together with the list entry.
        var node = Node.GetNodeBySubject(part);
        node.Remove();
      }
    }

    public void Clear()
    {
      // Removing the first entry one at a time deletes each node without changing the list while
      // it is being enumerated.
      while (Count > 0)
      {
        Remove(parts.First());
      }
    }

    public bool Contains(FETubePart part)
    {
      return parts.Contains(part);
    }

    public void Toggle(FETubePart part)
    {
      if (Contains(part))
      {
        Remove(part);
      }
      else
      {
        Add(part);
      }
    }
  }
}
