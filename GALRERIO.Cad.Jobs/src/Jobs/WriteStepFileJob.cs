using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Step;
using System.Collections.Generic;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.Jobs.Jobs;

/// <summary>
/// Exports shapes to a STEP file, with or without a JobRunner. The constructor copies the sequence
/// into a private list, and PreProcessJob replaces each shape with a copy on the scheduling thread,
/// so the export works on copies. StartJob records the exporter's boolean result in IsDone and
/// calls PostProccess, which ends in OnFinished. Start returns the job so the caller can read
/// IsDone once it has finished, which is immediately when no runner is given.
/// </summary>
public class WriteStepFileJob : ThreadJob
{
    private string _fileName;
    private List<OCTopoDS_Shape> _shapes;

    public bool IsDone { get; private set; }


    /// <summary>
    /// The constructor is private, so Start is the only way to create the job; the shape sequence
    /// is enumerated once, here.
    /// </summary>
    private WriteStepFileJob(string fileName, IEnumerable<OCTopoDS_Shape> shapes)
        : base("WriteStepFileJob")
    {
        IsDone = false;
        _fileName = fileName;
        _shapes = new List<OCTopoDS_Shape>(shapes);
    }


    public static WriteStepFileJob Start(string fileName, IEnumerable<OCTopoDS_Shape> shapes, JobRunner runner)
    {
        var job = new WriteStepFileJob(fileName, shapes);
        if (runner != null)
            runner.ScheduleJob(job);
        else
        {
            job.PreProcessJob();
            job.StartJob();
        }

        return job;
    }


    public override void PreProcessJob()
    {
        var copyShapes = new List<OCTopoDS_Shape>();
        foreach (var sh in _shapes)
        {
            copyShapes.Add(OCUtils.CopyShape(sh, true));
        }
        _shapes = copyShapes;
    }


    public override void PostProcessJob()
    {
        OnFinished();
    }


    public override void StartJob()
    {
        var writer = new StepExporter();
        IsDone = writer.Export(_fileName, _shapes);

        PostProccess();
    }
}
