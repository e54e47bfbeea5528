/*
 * Holds the translated caption for the text contours submenu.
 */
using GALRERIO.Cad.Translator;

namespace SOLSAREL.CamView
{
	public static class DropDownSubMenuNames
	{
		public static readonly string TextContours = TR.Translate("Text contours");
	}
}
