namespace SOLSAREL.NCCode;

/// <summary>
/// Units a post-processor writes in.
/// </summary>
public enum UnitType
{
	Metric,
	Inch
}
