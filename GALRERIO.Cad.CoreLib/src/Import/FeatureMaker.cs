/*
 * Turns imported geometry into feature candidates. Each solid in a GeometryData shape becomes a
 * candidate; if the shape has no solids, one solid is built from its shells. A solid for which
 * FindCandidate already returns a candidate is kept as that candidate's partner shape instead.
 * Names from the geometry's shape-name map are then set on matching candidates.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Logger;

namespace GALRERIO.Cad.CoreLib.Import
{
  public class FeatureMaker : ModelItem
  {
    public FeatureMaker() : this(null)
    {
    }
    public FeatureMaker(ModelItem owner) : base(owner)
    {
      Candidates = new FeatureCandidates();
      Candidates.Owner = this;
    }

    public FeatureCandidates Candidates { get; private set; }

    public FeatureCandidate FindCandidate(OCTopoDS_Shape shape)
    {
      return Candidates.FindCandidate(shape);
    }
    public void FillCandidates(IEnumerable<GeometryData> items)
    {
      Candidates.Clear();
      foreach (var g in items)
      {
        try
        {
          // An exception from one item is caught, so the remaining items are still processed.
          AddGeometry(g);
        }
        catch { }
      }
      Candidates.Owner = this;
    }
    private void AddGeometry(GeometryData geometry)
    {
      int count = 0;
      foreach (var solid in geometry.Shape.Solids())
      {
        AddItem(geometry, solid);
        count++;
      }
      // The shell fallback runs only when the shape yields no solids at all.
      if (count == 0)
      {
        var solid = MakeSolidFromShells(geometry.Shape);
        if (solid != null)
          AddItem(geometry, solid);
      }

      // This runs after the solids are added, so a key can resolve to a candidate created above.
      if (geometry.shapeNames != null)
      {
        foreach (var v in geometry.shapeNames)
        {
          var c = FindCandidate(v.Key);
          if (c != null && !string.IsNullOrEmpty(v.Value))
          {
            c.Name = v.Value;
          }
        }
      }
    }

    private static OCTopoDS_Solid MakeSolidFromShells(OCTopoDS_Shape shape)
    {
      OCTopoDS_Solid solid = null;
      var sb = new OCBRepBuilderAPI_MakeSolid();
      foreach (var sh in shape.Shells())
      {
        sb.Add(sh);
      }
      // If the builder is not done, null is returned and the caller adds nothing.
      if (sb.IsDone())
      {
        solid = sb.Solid();
      }
      return solid;
    }

    private void AddItem(GeometryData g, OCTopoDS_Solid solid)
    {
      var candidate = FindCandidate(solid);
      if (candidate == null)
      {
        candidate = new FeatureCandidate(solid, g.Name, true);
        candidate.ImportFileName = g.ImportFileName;
        candidate.FullPathImportFileName = g.FullPathImportFileName;
        Candidates.Add(candidate);
      }
      else
      {
        candidate.PartnerShapes.Add(solid);
      }
    }

    public void Clear()
    {
      Candidates.Clear();
    }

  }
}
