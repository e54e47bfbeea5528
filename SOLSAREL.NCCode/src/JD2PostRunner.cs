/*
 * Runs a post-processor over a CAM trajectory and collects its G-code output. `WriteGCode` picks
 * tube or flat axes, `Init` resets state and hands the runner to the processor, and `Start` walks
 * the path results, raising operation, path and per-point hooks. The processor writes back through
 * the `Write` methods, which append to a `StringWriter`, record which output row belongs to which
 * point, and raise `GCodeChanged` with the full text. Modal writers skip a value when `ModalState`
 * already holds it. Exceptions are caught into the result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using BELTETRA.OCDotNet;

using GALRERIO.Cad.CoreLib;
using SOLSAREL.Models;

namespace SOLSAREL.NCCode;

public class JD2PostRunner : IJD2PostRunner
{
	public static CultureInfo Formatter = new CultureInfo("en-US");

	/// <summary>
	/// Created in `Init`, so every write method assumes `Init` has run.
	/// </summary>
	private TextWriter TextWriter;

	private PostPResult Result;

	private IGCodePostProcessor post;

	public TubeData Tube { get; set; }

	public ModalState State { get; set; }

	public CamPath CurrentPath { get; set; }

	public CamPath PreviousPath { get; set; }

	public global::SOLSAREL.Models.MachineTool CurrentTool => CurrentOperation?.Tool;

	public OCgp_Dir XAxis { get; set; }

	public OCgp_Dir ToolAxis { get; set; }

	public CamPath NextPath { get; set; }

	public PathPoint CurrentPoint { get; set; }

	public PathPoint PreviousPoint { get; set; }

	public PathPoint NextPoint { get; set; }

	public event Action<JD2PostRunner, string> GCodeChanged;

	public ProfileInfo ProfileInfo => Tube.ProfileInfo;

	public PostInfo PostInfo { get; private set; }

	public Operation CurrentOperation { get; set; }

	private PathResult PathResult { get; set; }

	private CamTraject CamTraject => PostInfo.CamTraject;

	public PathPoint LastPoint { get; private set; }

	public bool RotateOpposite
	{
		get
		{
			// A missing key means false. A value that is present is cast to bool, so a non-bool
			// value throws `InvalidCastException`. The three flags below use the same lookup with
			// their own keys.
			Dictionary<string, object> postParameters = PostInfo.PostParameters;
			if (postParameters.ContainsKey("RotateOpposite"))
			{
				return (bool)postParameters["RotateOpposite"];
			}
			return false;
		}
	}

	public bool EnableBrake
	{
		get
		{
			Dictionary<string, object> postParameters = PostInfo.PostParameters;
			if (postParameters.ContainsKey("EnableBrake"))
			{
				return (bool)postParameters["EnableBrake"];
			}
			return false;
		}
	}

	public bool EnableDrillSafetyCovers
	{
		get
		{
			Dictionary<string, object> postParameters = PostInfo.PostParameters;
			if (postParameters.ContainsKey("EnableDrillSafetyCovers"))
			{
				return (bool)postParameters["EnableDrillSafetyCovers"];
			}
			return false;
		}
	}

	public bool EnableWAxis
	{
		get
		{
			Dictionary<string, object> postParameters = PostInfo.PostParameters;
			if (postParameters.ContainsKey("EnableWAxis"))
			{
				return (bool)postParameters["EnableWAxis"];
			}
			return false;
		}
	}

	public PostPResult WriteGCode(PostInfo postInfo, IGCodePostProcessor post)
	{
		PostInfo = postInfo;
		// Tube jobs take the X and tool axes from the tube's direction and up vector, while other
		// jobs use the fixed DY and DZ directions.
		if (PostInfo.CamTraject is TubeCamTraject tubeCamTraject)
		{
			Tube = tubeCamTraject.Tube;
			XAxis = Tube.Dir;
			ToolAxis = Tube.UpVector;
		}
		else
		{
			Tube = null;
			XAxis = OCgp.DY();
			ToolAxis = OCgp.DZ();
		}
		this.post = post;
		Result = new SOLSAREL.Models.PostPResult();
		try
		{
			Init();
			Start();
			Result.SetResult(CamTraject, TextWriter.ToString());
		}
		catch (Exception error)
		{
			Result.Error = error;
		}
		return Result;
	}

	private void Start()
	{
		post.OnStart();
		// Closes any leftover operation; the matching call after the loop raises `OnEndOperation`
		// for the last one.
		SetOperation(null);
		List<PathResult> parts = CamTraject.PathResults;
		for(int partIndex0 = 0; partIndex0 < parts.Count; partIndex0++) 
		{
            PathResult partIndex = parts[partIndex0];
            var operation = CamTraject.Model.GetOperationForContour(partIndex.Contour);
			// Path results whose contour has no operation are skipped with no hooks at all.
			if(operation != null)
			{
                SetOperation(operation);
                StartPath(parts, partIndex0);
            }
		}
		SetOperation(null);
		post.OnFinish();
	}

	private void SetOperation(Operation operation)
	{
		// Hooks fire only on change, so consecutive paths of one operation share one start/end
		// pair. Operations A, A, B give: start A, end A, start B, and end B at the final null.
		if (operation != CurrentOperation)
		{
			if (CurrentOperation != null)
			{
				post.OnEndOperation();
			}
			CurrentOperation = operation;
			if (CurrentOperation != null)
			{
				post.OnStartOperation();
			}
		}
	}

	private void StartPath(List<PathResult> parts, int partIndex)
	{
		PreviousPoint = null;
		NextPoint = null;
		PreviousPath = null;
		NextPath = null;
		CurrentPath = null;
		PathResult path = parts[partIndex];
		CurrentPath = path.Path;
		if (partIndex > 0)
		{
			PreviousPath = parts[partIndex - 1].Path;
		}
		// `NextPath` is set whatever the next path's operation, but `WritePath` only receives it
		// when the next path belongs to the same operation.
		global::SOLSAREL.Models.CamPath nextPath = null;
		if (partIndex < parts.Count - 1)
		{
			NextPath = parts[partIndex + 1].Path;
            PathResult part = parts[partIndex + 1];
			if (CamTraject.Model.GetOperationForContour(part.Contour) == CurrentOperation)
			{
				nextPath = NextPath;
			}
		}
		post.OnStartPath(CurrentPath);
		WritePath(CurrentPath, nextPath);
		post.OnFinishPath(CurrentPath);
		CurrentPath = null;
	}

	private void Init()
	{
		State = new ModalState();
		TextWriter = new StringWriter();
		// Computed before `OnInit`, so the processor can read `SaveHeight` there.
		SaveHeight = CalculateSaveHeight();
		CurrentPath = null;
		CurrentPoint = null;
		PreviousPoint = null;
		NextPoint = null;
		PreviousPath = null;
		NextPath = null;
		CurentPointIndex = 0;
		CurentRowIndex = 0;
		post.OnInit(this);
	}

	private double CalculateSaveHeight()
	{
		if (IsTubeJob())
		{
			// A round tube gives its radius. A rectangular tube gives half its diagonal, e.g.
			// 40x30 gives sqrt(20²+15²) = 25. A flat job gives the material thickness.
			if (ProfileInfo.ProfileType == ProfileType.Round)
			{
				return 0.5 * ProfileInfo.Diameter;
			}
			double num = 0.5 * ProfileInfo.SizeX;
			double num2 = 0.5 * ProfileInfo.SizeY;
			return Math.Sqrt(num * num + num2 * num2);
		}
		return CamTraject.Model.Material.ThicknessMM;
	}

	private bool IsTubeJob()
	{
		return Tube != null;
	}

	public double SaveHeight { get; set; }

	private int CurentPointIndex;

	private int CurentRowIndex;

	public MotionType MotionType
	{
		// Before the first point is set, this reports LeadIn.
		get
		{
			if (CurrentPoint == null)
			{
				return MotionType.LeadIn;
			}
			return CurrentPoint.MotionType;
		}
	}

	public string GetText()
	{
		return TextWriter.ToString();
	}

	private void RaiseGCodeChanged()
	{
		if (GCodeChanged != null)
		{
			GCodeChanged(this, GetText());
		}
	}

	public void WriteComment(string comment)
	{
		SetIndices();
		TextWriter.WriteLine("({0})", comment);
		RaiseGCodeChanged();
	}

	private void SetIndices()
	{
		// Maps the point counter to this row and this row back to the point, then advances the
		// row. When a point has several rows, each later row overwrites the point's entry.
		Result.RowIndices[CurentPointIndex] = CurentRowIndex;
		Result.PointsIndices[CurentRowIndex] = CurentPointIndex;
		CurentRowIndex++;
	}

	public void WriteComment(string frmt, params object[] args)
	{
		WriteComment(string.Format(frmt, args));
	}

	public void WriteLine(string v)
	{
		SetIndices();
		TextWriter.WriteLine(v);
		RaiseGCodeChanged();
	}

	public void WriteLine(string format, params object[] arg)
	{
		SetIndices();
		TextWriter.WriteLine(string.Format(format, arg));
		RaiseGCodeChanged();
	}

	public void Write(string v)
	{
		// No row is counted here; only `WriteLine`, `WriteComment` and `WriteEOL` advance the row
		// index.
		TextWriter.Write(v);
		RaiseGCodeChanged();
	}

	private void WritePath(global::SOLSAREL.Models.CamPath path, global::SOLSAREL.Models.CamPath nextPath)
	{
		PreviousPoint = null;
		NextPoint = null;
		// Drill tools get a single `OnDrill` at the path's centre point, and the point counter is
		// not advanced. `NextPoint` is the next same-operation path's centre, or null.
		if (CurrentOperation.Tool.ToolType == MachineToolType.DrillHead1 || CurrentOperation.Tool.ToolType == MachineToolType.DrillHead2)
		{
			CurrentPoint = path.CenterPoint;
			NextPoint = nextPath?.CenterPoint;
			post.OnDrill();
			LastPoint = CurrentPoint;
		}
		else
		{
			for (int i = 0; i < path.Points.Count; i++)
			{
				CurrentPoint = path.Points[i];
				PreviousPoint = null;
				NextPoint = null;
				if (i > 0)
				{
					PreviousPoint = path.Points[i - 1];
				}
				if (i < path.Points.Count - 1)
				{
					NextPoint = path.Points[i + 1];
				}
				// The first point of a path has no predecessor and gets `OnRapid`; the rest get
				// `OnMove`, so three points give rapid, move, move.
				if (IsFirstPointOfPath)
				{
					post.OnRapid();
				}
				else
				{
					post.OnMove();
				}
				LastPoint = CurrentPoint;
				// The counter runs on across all paths and is used by `SetIndices`.
				CurentPointIndex++;
			}
			// Cleared so that `OnFinishPath` sees both neighbours as null.
			PreviousPoint = null;
			NextPoint = null;
		}
	}

	public bool IsFirstPointOfPath => PreviousPoint == null;

	public bool IsLastPointOfPath => NextPoint == null;

	public void WriteEOL()
	{
		TextWriter.Write(Environment.NewLine);
		SetIndices();
		RaiseGCodeChanged();
	}

	public bool WriteValueModalFrm(string key, string format, double val, int decimals)
	{
		double num = val;
		// Writes nothing and returns false if `State` already holds this key and value; `State`
		// stores the unformatted double.
		if (State.IsValue(key, num))
		{
			return false;
		}
		State.SetValue(key, num);
		// `format` receives the formatted number as {0}: `format` "X{0} ", 12.3456 and 3 decimals
		// give "X12.346 ".
		TextWriter.Write(string.Format(format, num.ToString("f" + decimals, Formatter)));
		RaiseGCodeChanged();
		return true;
	}

	public bool WriteValueModal(string key, bool v)
	{
		if (State.IsValue(key, v))
		{
			return false;
		}
		State.SetValue(key, v);
		// Bools are written via their default string, e.g. key "B" with true gives "BTrue ".
		TextWriter.Write($"{key}{v} ");
		RaiseGCodeChanged();
		return true;
	}

	public bool WriteValueModal(string key, string v)
	{
		if (State.IsValue(key, v))
		{
			return false;
		}
		State.SetValue(key, v);
		TextWriter.Write($"{key}{v} ");
		RaiseGCodeChanged();
		return true;
	}

	public bool WriteValueModal(string key, int v)
	{
		if (State.IsValue(key, v))
		{
			return false;
		}
		State.SetValue(key, v);
		TextWriter.Write($"{key}{v.ToString(Formatter)} ");
		RaiseGCodeChanged();
		return true;
	}

	public bool WriteValueModal(string key, double val, int decimals)
	{
		double num = val;
		if (State.IsValue(key, num))
		{
			return false;
		}
		State.SetValue(key, num);
		// Each modal value ends in a space, e.g. "X", 5.5 and 3 decimals give "X5.500 ".
		TextWriter.Write(string.Format("{0}{1} ", key, num.ToString("f" + decimals, Formatter)));
		RaiseGCodeChanged();
		return true;
	}

	public void Write(string format, params object[] arg)
	{
		// Unlike the other writers, this raises no `GCodeChanged` and counts no row.
		TextWriter.Write(format, arg);
	}

	public bool WriteValueModal(string key, double v)
	{
		// Uses 3 decimals by default.
		return WriteValueModal(key, v, 3);
	}

	private double Round(double v, int nr = 1)
	{
		return Math.Round(v, nr);
	}
}
