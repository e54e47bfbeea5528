/*
 * Defines the job event types and ThreadJob, the abstract base every job derives from. StartJob
 * does the work and ends either through PostProccess, which runs PostProcessJob (through the
 * runner's context when a runner is attached), or by calling OnFinished directly. OnFinished
 * stamps EndTime and then, on the runner's context, raises the job's own JobFinished before
 * notifying the runner. JobRunner is set by the runner in DoStartJob; without a runner, everything
 * runs inline on the caller's thread.
 */
using System;

namespace GALRERIO.Cad.Jobs
{
  public delegate void JobEventHandler(object sender, JobEventArgs e);

  public class JobEventArgs : EventArgs
  {
    public JobEventArgs(ThreadJob job)
    {
      Job = job;
    }

    public ThreadJob Job { get; private set; }
  }

  public abstract class ThreadJob
  {
    public event JobEventHandler JobFinished;

    public abstract void StartJob();

    private string _jobDescription = "CalculationJob";

    /// <summary>
    /// Subclasses store a failure from StartJob here; callers read it through the read-only
    /// Exception property.
    /// </summary>
    protected Exception _exception;

    public JobRunner JobRunner { get; set; }

    public ThreadJob(string jobDescription)
    {
      Aborted = false;
      _jobDescription = jobDescription;
      // Set here so TimeSpan has a defined start even for a job that never runs; runners and
      // subclasses overwrite it when work begins.
      StartTime = DateTime.Now;
    }

    public bool Aborted { get; set; }

    public Exception Exception
    {
      get { return _exception; }
    }

    public DateTime StartTime { get; set; }

    public DateTime EndTime { get; set; }

    public TimeSpan TimeSpan
    {
      get { return EndTime - StartTime; }
    }

    public string JobDescription
    {
      get { return _jobDescription; }
      set { _jobDescription = value; }
    }

    /// <summary>
    /// The runner's queue advances only through this call, so a job that never reaches OnFinished
    /// leaves its runner busy.
    /// </summary>
    protected void OnFinished()
    {
      EndTime = DateTime.Now;
      if (JobRunner != null)
      {
        if (JobRunner.InvokeRequired)
          JobRunner.CreateContext.Post(DoFinish, null);
        else
          DoFinish(null);
      }
      else
      {
        DoFinish(null);
      }
    }

    public void PostProccess()
    {
      if (JobRunner != null)
      {
        JobRunner.OnPostProccesedJob(this);
      }
      else
      {
        PostProcessJob();
      }
    }

    private void DoFinish(object state)
    {
      if (JobFinished != null)
        JobFinished(this, new JobEventArgs(this));
      if (JobRunner != null)
        JobRunner.RaiseJobFinished(this);
    }

    public virtual void PreProcessJob()
    {
    }

    public virtual void PostProcessJob()
    {
    }
  }
}
