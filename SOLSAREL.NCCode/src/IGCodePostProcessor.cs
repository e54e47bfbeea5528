namespace SOLSAREL.NCCode;

/// <summary>
/// A post-processor script: JD2PostRunner calls these hooks in order while it walks a job's paths.
/// </summary>
public interface IGCodePostProcessor
{
	void OnInit(IJD2PostRunner post);

	void OnStart();

	void OnStartOperation();

	void OnStartPath(global::SOLSAREL.Models.CamPath path);

	void OnRapid();

	void OnMove();

	void OnDrill();

	void OnFinishPath(global::SOLSAREL.Models.CamPath path);

	void OnEndOperation();

	void OnFinish();
}
