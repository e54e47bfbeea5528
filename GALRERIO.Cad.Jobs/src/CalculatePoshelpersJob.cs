/*
 * Fuses position-helper shapes onto one tube and cuts room for them out of neighbouring tubes in
 * the same group, returning the edits as tube replacements. StartJob runs ApplyPosHelpers on the
 * worker thread and stores the result in Replacements. PostProcessJob only signals completion.
 * ApplyPosHelpers works only on hard clones that are detached from the project, and collects every
 * edited clone in a ReplacedTubes keyed by the project's own tube. The result is all-or-nothing:
 * if the fuse, any cut or any hole calculation fails, the returned set is empty.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.PosHelpers;
using GALRERIO.Cad.Translator;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.Jobs
{
  public class CalculatePoshelpersJob : ThreadJob
  {
    /// <summary>
    /// ApplyPosHelpers overwrites every helper's Tube with the clone of the first helper's tube, so
    /// the whole list is treated as helpers on that one tube.
    /// </summary>
    public List<PosHelperInfo> Helpers { get; private set; }

    public Project Project { get; private set; }

    /// <summary>
    /// Stays null if the job was aborted before StartJob ran; otherwise it holds the result, which
    /// may be empty on failure.
    /// </summary>
    public ReplacedTubes Replacements { get; private set; }

    public CalculatePoshelpersJob(Project project, List<PosHelperInfo> helpers) : base(TR.Translate("Cut pos helpers"))
    {
      Project = project;
      Helpers = helpers;
    }

    public override void PostProcessJob()
    {
      OnFinished();
    }

    public override void StartJob()
    {
      if (!Aborted)
      {
        Replacements = ApplyPosHelpers(Project, Helpers);
      }
    }

    /// <summary>
    /// The list must hold at least one helper, because helpers[0] is read without a check.
    /// </summary>
    public static ReplacedTubes ApplyPosHelpers(Project project,
      List<PosHelperInfo> helpers)
    {
      var replace = new ReplacedTubes();
      var firstHelper = helpers[0];
      var tube = project.GetTubeById(firstHelper.Tube.Id);
      // The clone is detached from the project, so fusing, cutting and hole creation never touch
      // the live tube; the live tube is only looked up again as the replacement key.
      var orgTube = tube.HardClone();
      orgTube.Project = null;
      firstHelper.Tube = orgTube;

      var debugShapes = DebugShapes.New("ApplyPosHelpers");
      debugShapes.AddShape("Tube", orgTube.Shape);
      foreach (PosHelperInfo posHelper in helpers)
      {
        posHelper.Tube = orgTube;
        // The helper shapes are built against the clone because the fuse below and the later
        // neighbour cuts read PosHelperBaseShape and PosHelperOffsetShape.
        posHelper.EnsureShapesExist();
        debugShapes.AddShape("PosHelperBaseShape" + helpers.IndexOf(posHelper), posHelper.PosHelperBaseShape);
      }
      // A null result means the fuse failed; success then stays false and the replacement set ends
      // up empty.
      OCTopoDS_Shape newShape =
          PosHelperLocation.FusePosHelpersToTube(helpers);
      bool sucess = false;
      if (newShape != null)
      {
        debugShapes = DebugShapes.New("PosHelperLocation.FusePosHelpersToTube");
        debugShapes.AddShape("newShape", newShape);
        // Only the first helper's type decides whether the fused shape is trimmed by neighbouring
        // tubes.
        if (firstHelper.PosHelperType == PosHelperShapeType.StraightShapeCutToInner)
          newShape = CutShapeToInner(project, helpers, newShape);
        orgTube.Shape = newShape;
        // Holes are recomputed for the new shape; a null hole set counts as failure, and the tube
        // is then not added.
        orgTube.TubeHoles = TubeHoles.CreateHoles(orgTube);

        orgTube.Transparency = 0.7;
        if (orgTube.TubeHoles != null)
        {
          replace.Add(project.GetTubeById(orgTube.Id), orgTube);
          sucess = true;
        }
      }

      // Because of the short-circuit, neighbours are only cut after a successful fuse.
      // CutOtherTubes also returns false when no neighbour overlaps, so a fused tube is never
      // returned without neighbour cuts.
      sucess = sucess && CutOtherTubes(project, helpers, replace);

      // Partial results are discarded, including neighbours that CutOtherTubes already added
      // before it failed.
      if (sucess == false)
        replace.Clear();

      return replace;
    }

    /// <summary>
    /// Subtracts a solid built from each overlapping neighbour from the fused shape, one neighbour
    /// after another; a cut that yields null leaves the shape from the previous step unchanged.
    /// </summary>
    private static OCTopoDS_Shape CutShapeToInner(Project project,
 List<PosHelperInfo> helpers, OCTopoDS_Shape newShape)
    {
      if (newShape != null)
      {
        var tubesToCut = GetOtherTubesToCut(project, helpers);
        foreach (Tube posHelperTube in tubesToCut)
        {
          var cuttedShape = OCUtils.CutShape(newShape, posHelperTube.CreateSolidSubShape(-10, 10, false, 0));
          if (cuttedShape != null)
            newShape = cuttedShape;
        }
      }

      return newShape;
    }


    /// <summary>
    /// Uses a cheap bounding-box test first and runs the boolean common only when the boxes
    /// overlap. Overlap counts only if the common result has at least one edge. Any exception from
    /// the geometry calls is treated as no overlap.
    /// </summary>
    private static bool HasCommon(OCTopoDS_Shape s1, OCTopoDS_Shape s2)
    {
      try
      {
        var boxs1 = new OCBnd_Box();
        var boxs2 = new OCBnd_Box();
        OCBRepBndLib.Add(s1, boxs1, true);
        OCBRepAlgoAPI_Common utils;
        OCBRepBndLib.Add(s2, boxs2, true);

        if (!boxs1.IsOut(boxs2))
        {
          utils = new OCBRepAlgoAPI_Common(s1, s2);
          if (utils.IsDone())
          {
            var edges = new List<OCTopoDS_Edge>(OCIt.Edges(utils.Shape()));
            return edges.Count > 0;
          }
        }
        return false;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// A candidate must have a different Id from the helper tube and the same GroupId, must not be
    /// IsOut of it, must have both shapes available, and must really intersect the helper's offset
    /// shape. The Contains check keeps a tube from being listed twice when several helpers hit it.
    /// </summary>
    private static List<Tube> GetOtherTubesToCut(Project project,
 List<PosHelperInfo> helpers)
    {
      var futureTubesToCut = new List<Tube>();
      foreach (var item in project.GetAllTubes())
      {
        foreach (PosHelperInfo posHeler in helpers)
        {
          if (item.Id != posHeler.Tube.Id
            && item.GroupId == posHeler.Tube.GroupId
            && item.IsOut(posHeler.Tube) == false)
          {
            if (posHeler.PosHelperOffsetShape != null
              && item.MostCompleteShape != null
              && futureTubesToCut.Contains(item) == false
              && HasCommon(item.MostCompleteShape, posHeler.PosHelperOffsetShape)
              )
              futureTubesToCut.Add(item);
          }
        }
      }
      return futureTubesToCut;
    }

    /// <summary>
    /// Clones each overlapping neighbour and cuts its MostCompleteShape by every helper offset
    /// shape in turn, skipping helpers without one. A null from TryCut or EnsureGoodShape, or a
    /// null hole set, stops the loop and returns false. An empty neighbour list also returns false.
    /// </summary>
    private static bool CutOtherTubes(Project project,
 List<PosHelperInfo> helpers, ReplacedTubes replace)
    {
      var futureTubesToCut = GetOtherTubesToCut(project, helpers);

      if (futureTubesToCut.Count == 0)
        return false;

      bool allSucess = true;
      foreach (var tubeToCut in futureTubesToCut)
      {
        bool sucess = true;
        var tube = project.GetTubeById(tubeToCut.Id);
        var orgTube = tube.HardClone();
        orgTube.Project = null;

        var shape = orgTube.MostCompleteShape;

        foreach (var helper in helpers)
        {
          if (helper.PosHelperOffsetShape != null)
          {
            var posShape = PosHelperLocation.TryCut(shape, helper.PosHelperOffsetShape);
            if (posShape != null)
            {
              posShape = PosHelperLocation.EnsureGoodShape(posShape);
              if (posShape != null)
              {
                shape = posShape;
              }
              else
              {
                sucess = false;
                shape = null;
                break;
              }
            }
            else
            {
              sucess = false;
              shape = null;
              break;
            }
          }
        }
        if (sucess)
        {
          orgTube.Shape = shape;
          orgTube.Transparency = 0.6;
          orgTube.TubeHoles = TubeHoles.CreateHoles(orgTube);
          if (orgTube.TubeHoles != null)
          {
            replace.Add(project.GetTubeById(orgTube.Id), orgTube);
          }

          else
          {
            allSucess = false;
            break;
          }
        }
        else
        {
          allSucess = false;
          break;
        }
      }

      return allSucess;
    }

  }
}
