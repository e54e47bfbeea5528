/*
 * Runs ThreadJobs one at a time on the thread pool, keeps later jobs in a FIFO queue, and posts
 * events back to the SynchronizationContext captured when the runner was constructed. ScheduleJob
 * starts a job at once when the runner is idle; DoStartJob runs PreProcessJob on the calling
 * thread and then queues StartJob to the pool. When a job reaches OnFinished, RaiseJobFinished
 * clears the running slot, raises JobFinished, and either starts the next queued job or raises
 * AllJobsFinished. _threadLock guards _runningJob and the queue, and nested property calls inside
 * it work because C# locks are reentrant.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Logger;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Jobs
{
  public class JobRunner
  {
    private ThreadJob _runningJob;
    private readonly Queue<ThreadJob> _waitingJobs;

    public event JobEventHandler JobFinished;

    public event JobEventHandler JobPostProccesed;

    public event JobEventHandler JobStarted;

    public event EventHandler AllJobsFinished;

    internal SynchronizationContext CreateContext { get; private set; }

    private object _threadLock = new object();

    public JobRunner()
    {
      CreateContext = SynchronizationContext.Current;
      _runningJob = null;
      _waitingJobs = new Queue<ThreadJob>();
    }

    /// <summary>
    /// Compares context instances, so any thread with a different (or no) current context is
    /// treated as foreign.
    /// </summary>
    internal bool InvokeRequired
    {
      get { return SynchronizationContext.Current != CreateContext; }
    }

    public string ActiveJobDescription
    {
      get
      {
        var description = TR.Translate("Calculation finished");
        if (HasRunningJob)
        {
          description = _runningJob.JobDescription;
        }
        return description;
      }
    }

    /// <summary>
    /// Polls every 200 ms. Called on the thread of CreateContext, it keeps posted callbacks such as
    /// PostProcessJob from running, and jobs that finish through them then never clear IsBusy.
    /// </summary>
    public void WaitForAlljobsFinished()
    {
      while (IsBusy == true)
      {
        Thread.Sleep(200);
      }
    }

    public ThreadJob ActiveJob
    {
      get
      {
        lock (_threadLock)
        {
          if (HasRunningJob)
          {
            return _runningJob;
          }
        }
        return null;
      }
    }

    public void ScheduleJob(ThreadJob job)
    {
      if (HasRunningJob == false)
      {
        DoStartJob(job);
      }
      else
      {
        lock (_threadLock)
        {
          _waitingJobs.Enqueue(job);
        }
      }
    }

    /// <summary>
    /// PreProcessJob runs synchronously on the scheduling thread before the work item is queued, so
    /// clones taken there reflect the model at start time.
    /// </summary>
    private void DoStartJob(ThreadJob job)
    {
      lock (_threadLock)
      {
        _runningJob = job;
        job.JobRunner = this;
        job.PreProcessJob();
        ThreadPool.QueueUserWorkItem(StartTheJob, job);
        Logger.Logger.LogDebugMessage($"Job started: {job.GetType().Name} ");
        RaiseJobsStartedOrInvoke(job);
      }
    }

    /// <summary>
    /// Queued and running jobs are marked aborted and dropped. The running job keeps executing on
    /// the pool; when it later finishes, it no longer equals _runningJob, so RaiseJobFinished only
    /// raises JobFinished for it.
    /// </summary>
    public void AbortAndRemoveAllJobs()
    {
      lock (_threadLock)
      {
        if (HasRunningJob)
        {
          _runningJob.Aborted = true;
          Logger.Logger.LogDebugMessage($"Job aborted: {_runningJob.GetType().Name} ");
          _runningJob = null;
        }
        foreach (var item in _waitingJobs)
        {
          item.Aborted = true;
        }

        ClearWaitingJobs();
        RaiseAllJobsFinished(null);
      }
    }

    /// <summary>
    /// When called off the creating context, the method posts itself there and returns; the posted
    /// call then takes the direct path.
    /// </summary>
    private void RaiseJobsStartedOrInvoke(object o)
    {
      if (InvokeRequired)
      {
        CreateContext.Post(RaiseJobsStartedOrInvoke, o);
        return;
      }

      ThreadJob job = o as ThreadJob;

      if (JobStarted != null)
        JobStarted(this, new JobEventArgs(job));
    }

    private void RaiseJobsFinishedOrInvoke(object o)
    {
      if (InvokeRequired)
      {
        CreateContext.Post(RaiseJobsFinishedOrInvoke, o);
        return;
      }

      ThreadJob job = o as ThreadJob;

      if (JobFinished != null)
        JobFinished(this, new JobEventArgs(job));
    }

    private void RaiseAllJobsFinished(object o)
    {
      if (InvokeRequired)
      {
        CreateContext.Post(RaiseAllJobsFinished, o);
        return;
      }

      if (AllJobsFinished != null)
        AllJobsFinished(this, EventArgs.Empty);
    }

    /// <summary>
    /// Called from a job's DoFinish. A job that is not the current one, for example one dropped by
    /// AbortAndRemoveAllJobs, raises JobFinished but does not advance the queue.
    /// </summary>
    internal void RaiseJobFinished(ThreadJob job)
    {
      lock (_threadLock)
      {
        if (job.Aborted)
        {
          Logger.Logger.LogDebugMessage($"Job aborted: {job.GetType().Name} ");
        }
        else
        {
          Logger.Logger.LogMessage($"Job finished: {job.GetType().Name} Calctime: {Math.Round(job.TimeSpan.TotalSeconds, 2)} [sec]");
        }

        if (job != _runningJob)
        {
          RaiseJobsFinishedOrInvoke(job);
          return;
        }
        _runningJob = null;

        RaiseJobsFinishedOrInvoke(job);

        if (HasWaitingJobs == true)
        {
          // The next job starts while the lock is still held; DoStartJob takes the same lock
          // again, which works because the lock is reentrant.
          var nextJob = _waitingJobs.Dequeue();
          DoStartJob(nextJob);
        }
        else
        {
          RaiseAllJobsFinished(null);
        }
      }
    }

    /// <summary>
    /// Runs on a thread-pool thread; StartTime is reset here so TimeSpan covers only execution, not
    /// the time spent queued.
    /// </summary>
    private void StartTheJob(object job)
    {
      (job as ThreadJob).StartTime = DateTime.Now;
      (job as ThreadJob).StartJob();
    }

    public void ClearWaitingJobs()
    {
      lock (_threadLock)
      {
        _waitingJobs.Clear();
      }
    }

    public bool HasWaitingJobs
    {
      get
      {
        lock (_threadLock)
        {
          return _waitingJobs.Count > 0;
        }
      }
    }

    public bool IsBusy
    {
      get
      {
        lock (_threadLock)
        {
          return HasRunningJob || HasWaitingJobs;
        }
      }
    }

    public bool HasRunningJob
    {
      get
      {
        lock (_threadLock)
        {
          return _runningJob != null;
        }
      }
    }

    /// <summary>
    /// Marshals to the creating context, runs the job's PostProcessJob there, and only then raises
    /// JobPostProccesed.
    /// </summary>
    internal void DoOnPostProccesedJob(object calculationJob)
    {
      var job = calculationJob as ThreadJob;
      if (InvokeRequired)
      {
        CreateContext.Post(DoOnPostProccesedJob, calculationJob);
        return;
      }

      job.PostProcessJob();

      if (JobPostProccesed != null)
        JobPostProccesed(this, new JobEventArgs(job));
    }

    internal void OnPostProccesedJob(ThreadJob calculationJob)
    {
      DoOnPostProccesedJob(calculationJob);
    }
  }
}
