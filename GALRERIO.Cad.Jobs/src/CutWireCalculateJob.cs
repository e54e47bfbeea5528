/*
 * Rebuilds one straight tube's reconstruction on a detached clone and copies the result back onto
 * the live tube. The clone and its timestamp are taken in the constructor. StartJob reconstructs
 * the clone, keeps any exception, and calls PostProccess, which runs PostProcessJob through the
 * runner's context when a runner is set. PostProcessJob applies the result only if the job was not
 * aborted and the tube's location has not changed since cloning. On error it tries to make sure
 * the live tube still has holes, then logs the failure.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Logger;
using GALRERIO.Cad.Translator;
using System;

namespace GALRERIO.Cad.Jobs
{
  public class CutWireCalculateJob : ThreadJob
  {
    public Tube Tube { get; private set; }

    private Tube ClonedTube;

    private DateTime _cloneTime;

    public CutWireCalculateJob(Tube tube)
      : base(TR.Translate("Cutting wire calculation"))
    {
      Tube = tube;
      // The timestamp is taken before the clone, so any location change stamped at or after this
      // moment makes the result count as stale.
      _cloneTime = DateTime.Now;
      ClonedTube = Tube.HardClone();
      ClonedTube.Project = null;
    }

    /// <summary>
    /// Without a runner, the whole job runs on the caller's thread, including post-processing
    /// through PostProccess.
    /// </summary>
    public static void Start(Tube tube, JobRunner runner)
    {
      var job = new CutWireCalculateJob(tube);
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
    }

    public override void PostProcessJob()
    {
      // An aborted job returns before OnFinished, so it raises neither its own JobFinished nor the
      // runner's finish handling.
      if (Aborted) return;
      // A result is discarded if the tube's location changed after the tube was cloned,
      // because it would be stale.
      if (Tube.LocationModifiedDate < _cloneTime)
      {
        if (_exception == null)
        {
          Logger.Logger.LogMessage(Tube.Name + " Sucess");
          var shape = ClonedTube.Shape;
          var reconstuctionResult = ClonedTube.ReconstructionResult;
          var tubeHoles = ClonedTube.TubeHoles;
          // Events are suspended while the clone's state is copied. Listeners are then told
          // through the three explicit raises: shape first, then removal and addition of holes.
          Tube.SuspendEvents = true;
          Tube.HardCopyFrom(ClonedTube);
          Tube.SetValues(shape, reconstuctionResult, tubeHoles);
          Tube.SuspendEvents = false;
          Tube.RaiseChanged(ShapeItem.EventType.Shape);
          Tube.RaiseChanged("TubeHolesRemove");
          Tube.RaiseChanged("TubeHolesAdded");
        }
        else
        {
          // A fallback after a failed reconstruction: holes are computed only when the tube has
          // none, and any exception from that is ignored.
          if (Tube.TubeHoles == null)
          {
            try
            {
              Tube.TubeHoles = TubeHoles.CreateHoles(Tube);
            }
            catch
            {
            }
          }
          Logger.Logger.LogError(Tube.Name + " Failed");
          Logger.Logger.LogError(_exception.Message);
        }
      }
      OnFinished();
    }

    public override void StartJob()
    {
      StartTime = DateTime.Now;
      // The job expects the clone to be a FixedStraightTube.
      var fixedTube = ClonedTube as FixedStraightTube;
      _exception = ((StraightTube)fixedTube).ReconstructTubeReturnException();
      PostProccess();
    }
  }
}
