/*
 * Computes mitre joints on deep copies of the frames that own the given straight parts, so the
 * originals stay unchanged and a failed calculation just returns null. The selected parts are
 * located in the copies by ID and passed to MitterAlgo. For each result, the frame's defining
 * point at the shared corner is marked as a mitre connection, and the tube takes the new shape.
 * Each copy is then rebuilt and paired with its original by ID in the returned update result.
 */
using System.Collections.Generic;
using System.Linq;

using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.Models;
using GALRERIO.Cad.View;

namespace SOLSAREL.FrameEditor
{
  public static class MiterPerform
  {
    public static FEXYZItemUpdateResult Apply(IEnumerable<FETubeStraightPart> parts)
    {
      // Dictionary keys list each owning frame once; for example, three parts in two frames give
      // two frames.
      var frames = CollectFrames(parts).Keys.ToList();

      var clonedFrames = frames.DeepCloneItems().Cast<FEFrame>();
     
      // Cloned parts are gathered frame by frame, in the order the parts were passed in.
      var cloned = FindNewParts(clonedFrames, parts);

      var miterAlgo = new MitterAlgo();
      var result = miterAlgo.Calculate(cloned);

      if (!result.Succes)
        return null;
      
      var xyzResult = new FEXYZItemUpdateResult();
      foreach (var miterResult in result.Result)
      {
        var common = miterResult.CommonPoint;

        var frame = miterResult.Tube.AncestorOfType<FEFrame>();
        var point = frame.XyzPoints.FindPoint(common);
        // The shared point becomes a mitre joint only if the frame has a defining point
        // at it.
        if (point != null)
          point.ConnectionType = ConnectionType.Mitter;

        miterResult.Tube.Shape = miterResult.ResultShape;
      }
      
      foreach (var fr in clonedFrames)
      {
        fr.UpdateShape(false);
        xyzResult.Add(GetOldFrame(fr, frames), fr);
      }
      return xyzResult;
    }

    /// <summary>
    /// Every part must have a frame ancestor, because a null key would make ContainsKey throw.
    /// </summary>
    static Dictionary<FEFrame, List<FETubeStraightPart>> CollectFrames(IEnumerable<FETubeStraightPart> parts)
    {
      var collectedParts = new Dictionary<FEFrame, List<FETubeStraightPart>>();
      foreach (var part in parts)
      {
        var frame = part.AncestorOfType<FEFrame>();
        if (!collectedParts.ContainsKey(frame))
          collectedParts.Add(frame, new List<FETubeStraightPart>());

        collectedParts[frame].Add(part);
      }
      return collectedParts;
    }

    


    /// <summary>
    /// Every original part ID is searched in every cloned frame. A part contributes one entry for
    /// each clone that contains its ID.
    /// </summary>
    static List<FETubeStraightPart> FindNewParts(IEnumerable<FEFrame> clonedFrames, IEnumerable<FETubeStraightPart> oldParts)
    {
      var list = new List<FETubeStraightPart>();
      foreach (var frame in clonedFrames)
      {
        foreach (var part in oldParts)
        {
          var clonedPart = frame.FirstByIdDeep(part.ID) as FETubeStraightPart;
          if (clonedPart != null) list.Add(clonedPart);
        }
      }
      return list;
    }

    /// <summary>
    /// Matching is by ID because the clones are distinct objects. Returns null when no original has
    /// that ID.
    /// </summary>
    static FEFrame GetOldFrame(FEFrame frame, List<FEFrame> oldFrames)
    {
      return oldFrames.FirstOrDefault(f => frame.ID == f.ID);
    }
  }
}
