using System.Drawing;

namespace SOLSAREL.CamViewBase
{
	/// <summary>
	/// The panels' tool strip images; blank placeholders for the missing pictures.
	/// </summary>
	internal static class Resource1
	{
		internal static Bitmap plus => new Bitmap(16, 16);
		internal static Bitmap delete5 => new Bitmap(16, 16);
	}
}
