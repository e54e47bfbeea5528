/*
 * Computes holes for several tubes from clones taken in the constructor and writes nothing back;
 * results are exposed by tube Id. StartJob calls OnFinished directly, so no PostProcessJob or
 * JobPostProccesed runs for this job.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using System.Collections.Generic;

namespace GALRERIO.Cad.Jobs
{
  public class MutipleTubeHoleCalculateJob : ThreadJob
  {
    private List<Tube> _tubeClones = new List<Tube>();

    /// <summary>
    /// Tubes whose hole calculation returns null have no entry. Dictionary.Add throws if two input
    /// tubes share an Id.
    /// </summary>
    private Dictionary<string, TubeHoles> _tubeHoles = new Dictionary<string, TubeHoles>();

    public MutipleTubeHoleCalculateJob(Tube[] tubes)
      : base(TR.Translate("Hole calculation"))
    {
      foreach (Tube tube in tubes)
      {
        var clone = tube.HardClone();
        _tubeClones.Add(clone);
      }
    }

    public override void StartJob()
    {
      StartTime = System.DateTime.Now;
      foreach (var item in _tubeClones)
      {
        var holes = TubeHoles.CreateHoles(item);
        if (holes != null)
        {
          _tubeHoles.Add(item.Id, holes);
        }
      }
      OnFinished();
    }

    public Dictionary<string, TubeHoles> TubeHolesForTubes
    {
      get { return _tubeHoles; }
    }
  }
}
