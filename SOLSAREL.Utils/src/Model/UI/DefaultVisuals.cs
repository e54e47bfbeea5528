/*
 * Holds the lead-in colour, bend colour and label font size used across the views, with built-in
 * defaults. The static constructor loads stored values once. ChangeAndStore updates all three and
 * writes them back through ResourceManager.
 */
using SOLSAREL.Config;
using System.Drawing;

namespace SOLSAREL.Model.UI
{
	public static class DefaultVisuals
	{
		public static Color LeadInColor { get; private set; } = Color.Red;
		public static Color BendColor { get; private set; } = Color.Green;
		public static int FontSize { get; private set; } = 50;

		static DefaultVisuals()
		{
			Load();
		}
		/// <summary>
		/// All three values are assigned before Store, so the stored set always matches the values
		/// in use.
		/// </summary>
		public static void ChangeAndStore(Color lead, Color bend, int fontSize)
		{
			LeadInColor = lead;
			BendColor = bend;
			FontSize = fontSize;
			Store();

		}
		public static void Load()
		{
			// Only the lead-in key is tested; when it exists, all three are read, and each read
			// falls back to its own default.
			if (ResourceManager.Exist("DefaultVisuals.LeadInColor"))
			{
				LeadInColor = (Color)ResourceManager.GetObject("DefaultVisuals.LeadInColor", Color.Red);
				BendColor = (Color)ResourceManager.GetObject("DefaultVisuals.BendColor", Color.Green);
				FontSize = (int)ResourceManager.GetObject("DefaultVisuals.FontSize", 50);
			}

		}
		public static void Store()

		{
			ResourceManager.StoreObject("DefaultVisuals.LeadInColor", LeadInColor);
			ResourceManager.StoreObject("DefaultVisuals.BendColor", BendColor);
			ResourceManager.StoreObject("DefaultVisuals.FontSize", FontSize);
		}



	}




}
