/*
 * Recomputes holes for one tube on a clone and assigns them on the post-processing side. Start
 * skips user-defined tubes entirely. PreProcessJob clones the tube on the scheduling thread, and
 * StartJob computes holes from that clone and then drops it. A null result marks the job aborted,
 * so PostProcessJob leaves the tube's holes unchanged. OnFinished runs in both cases.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using System;

namespace GALRERIO.Cad.Jobs
{
  public class TubeHoleCalculateJob : ThreadJob
  {
    public Tube Tube { get; private set; }

    private Tube _clone;

    private TubeHoles _tubeHoles;

    public TubeHoleCalculateJob(Tube tube)
      : base(TR.Translate("Hole calculation"))
    {
      Tube = tube;
    }

    public static void Start(Tube tube, JobRunner runner)
    {
      if (tube.IsUserDefined) return;

      var job = new TubeHoleCalculateJob(tube);
      if (runner != null)
      {
        runner.ScheduleJob(job);
      }
      else
      {
        job.PreProcessJob();
        job.StartJob();
      }
    }

    public override void PreProcessJob()
    {
      _clone = Tube.HardClone();
    }

    public override void PostProcessJob()
    {
      if (!Aborted)
      {
        if (_tubeHoles != null)
          Tube.TubeHoles = _tubeHoles;
      }
      OnFinished();
    }

    public override void StartJob()
    {
      StartTime = DateTime.Now;
      _tubeHoles = TubeHoles.CreateHoles(_clone);
      _clone.TubeHoles = null;
      _clone = null;

      // Aborted doubles as the failure flag here, so the runner logs a failed calculation as an
      // aborted job.
      if (_tubeHoles == null)
        Aborted = true;
      PostProccess();
    }
  }
}
