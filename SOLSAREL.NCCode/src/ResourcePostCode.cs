using System.IO;

namespace SOLSAREL.NCCode;

/// <summary>
/// Texts built into this assembly.
/// </summary>
internal static class ResourcePostCode
{
	/// <summary>
	/// The source of the built-in post-processor, GCodePostProcessor.cs, embedded as it stands.
	/// </summary>
	internal static string GCodePostProcessor
	{
		get
		{
			using var stream = typeof(ResourcePostCode).Assembly.GetManifestResourceStream("SOLSAREL.NCCode.GCodePostProcessor.cs");
			using var reader = new StreamReader(stream);
			return reader.ReadToEnd();
		}
	}
}
