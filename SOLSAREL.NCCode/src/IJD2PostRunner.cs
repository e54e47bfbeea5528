using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.Models;

namespace SOLSAREL.NCCode;

/// <summary>
/// What a post-processor sees of the runner: the job's position, tool and options, and the writers
/// for its output.
/// </summary>
public interface IJD2PostRunner
{
	ModalState State { get; }

	TubeData Tube { get; }

	Operation CurrentOperation { get; }

	MachineTool CurrentTool { get; }

	PathPoint CurrentPoint { get; }

	PathPoint PreviousPoint { get; }

	PathPoint NextPoint { get; }

	OCgp_Dir XAxis { get; }

	OCgp_Dir ToolAxis { get; }

	double SaveHeight { get; }

	bool RotateOpposite { get; }

	bool EnableBrake { get; }

	bool EnableDrillSafetyCovers { get; }

	bool EnableWAxis { get; }

	void WriteEOL();

	void WriteComment(string comment);

	void WriteLine(string v);

	void WriteLine(string format, params object[] arg);

	bool WriteValueModal(string key, string v);

	bool WriteValueModal(string key, int v);

	bool WriteValueModal(string key, bool v);

	bool WriteValueModal(string key, double val, int decimals);

	bool WriteValueModalFrm(string key, string format, double val, int decimals);
}
