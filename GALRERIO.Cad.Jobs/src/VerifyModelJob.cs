/*
 * Runs ProjectVerifier over the project on the worker thread, fills a fresh ModelVerifyResults
 * exposed through Results, which stays null until StartJob runs, and finishes through OnFinished
 * directly, so no PostProcessJob step runs.
 */
using GALRERIO.Cad.CoreLib;

namespace GALRERIO.Cad.Jobs
{
  public class VerifyModelJob : ThreadJob
  {
    private Project _project;

    public ModelVerifyResults Results { get; private set; }

    public VerifyModelJob(Project project)
        : base("")
    {
      _project = project;
    }

    public override void StartJob()
    {
      StartTime = System.DateTime.Now;
      Results = new ModelVerifyResults();

      var verifier = new ProjectVerifier();
      verifier.VerifyProject(_project, Results);

      OnFinished();
    }
  }
}
