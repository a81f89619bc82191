/*
 * Fixed System.Drawing palette for standard, alternate and header rows, selection, and neutral,
 * alert and caution states, each served by a static getter.
 */
using System.Drawing;

namespace WebControls
{
	public class DrawingColors
	{
		public static Color StdRowColor
		{
			get { return Color.White; }
		}
		public static Color HeaderRowColor
		{
			// FromArgb with three arguments gives a fully opaque color.
			get { return Color.FromArgb(215, 215, 221); }
		}
		public static Color AltRowColor
		{
			get { return Color.WhiteSmoke; }
		}
		public static Color Alt2RowColor
		{
			get { return Color.FromArgb(228, 228, 234); }
		}
		public static Color SelectedColor
		{
			get { return Color.FromArgb(199, 206, 222); }
		}
		public static Color NeutralColor
		{
			get { return Color.FromArgb(221, 221, 221); }
		}
		public static Color AlertColor
		{
			get { return Color.Red; }
		}
		public static Color CautionColor
		{
			get { return Color.Yellow; }
		}
	}
}
