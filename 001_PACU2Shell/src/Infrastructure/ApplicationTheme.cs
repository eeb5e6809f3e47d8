/*
 * Configures the shared Telerik Material palette for the application's look. SetFontFamily sets
 * the three font sizes and the typeface, and SetColorStyle overwrites every colour and opacity
 * entry with one of two fixed schemes. Both write to the single static MaterialPalette.Palette, so
 * whichever call runs last wins for each value it sets. The file also exposes a fixed ribbon
 * height constant for layout code to share.
 */
using Telerik.Windows.Controls;
using System.Windows.Media;

namespace PACU2.Shell.Infrastructure
{
	public static class ApplicationTheme
	{
		/// <summary>
		/// Compile-time constant, so any reference to it is baked into the caller's code when that
		/// code is built.
		/// </summary>
		public const int RibbonHeight = 64;

		/// <summary>
		/// Sets a small, normal and large size (10, 12 and 14) plus one typeface on the global
		/// palette.
		/// </summary>
		public static void SetFontFamily()
		{
			MaterialPalette.Palette.FontSizeS = 10;
			MaterialPalette.Palette.FontSize = 12;
			MaterialPalette.Palette.FontSizeL = 14;
			MaterialPalette.Palette.FontFamily = new FontFamily("Segoe UI");
		}

		/// <summary>
		/// Rewrites the whole colour set in one call, so switching schemes never leaves entries
		/// from the previous scheme behind.
		/// </summary>
		public static void SetColorStyle(int index)
		{
			// Index 0 selects the light scheme. Index 1 and every other value, including negatives
			// and out-of-range numbers, fall through to the dark scheme.
			switch (index)
			{
				case 0:
					// Each string is parsed as #AARRGGBB, and the cast unboxes the object that
					// ConvertFromString returns into a Color.
					MaterialPalette.Palette.AccentNormalColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFD1EC3C");
					MaterialPalette.Palette.AccentHoverColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFE4F577");
					MaterialPalette.Palette.AccentPressedColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF8CBD18");
					// Alpha 0x1F is 31 of 255, about 12 percent, so dividers are faint black lines
					// over the white main colour.
					MaterialPalette.Palette.DividerColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#1F000000");
					MaterialPalette.Palette.IconColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF000000");
					MaterialPalette.Palette.MainColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFFFF");
					MaterialPalette.Palette.MarkerColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF000000");
					MaterialPalette.Palette.ValidationColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFD50000");
					MaterialPalette.Palette.ComplementaryColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFE0E0E0");
					MaterialPalette.Palette.AlternativeColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFF5F5F5");
					MaterialPalette.Palette.MarkerInvertedColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFFFF");
					MaterialPalette.Palette.PrimaryColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFAFAFA");
					MaterialPalette.Palette.PrimaryNormalColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF0086AF");
					MaterialPalette.Palette.PrimaryFocusColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF9FA8DA");
					MaterialPalette.Palette.PrimaryHoverColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF006F94");
					MaterialPalette.Palette.PrimaryPressedColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF005B70");
					MaterialPalette.Palette.RippleColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFFFF");
					// Alpha 00 makes the read-only background fully transparent, so the control
					// behind it shows through.
					MaterialPalette.Palette.ReadOnlyBackgroundColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#00FFFFFF");
					MaterialPalette.Palette.ReadOnlyBorderColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFABABAB");
					// The four opacities are identical in both branches; only the colours differ
					// between the schemes.
					MaterialPalette.Palette.PrimaryOpacity = 0.87;
					MaterialPalette.Palette.SecondaryOpacity = 0.54;
					MaterialPalette.Palette.DisabledOpacity = 0.26;
					MaterialPalette.Palette.DividerOpacity = 0.38;
					break;

				case 1:
				// The accent, primary, focus, hover, pressed and validation colours repeat the
				// light scheme. Only the surface, text, icon, divider, ripple and read-only border
				// colours change.
				default:
					MaterialPalette.Palette.AccentNormalColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFD1EC3C");
					MaterialPalette.Palette.AccentHoverColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFE4F577");
					MaterialPalette.Palette.AccentPressedColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF8CBD18");
					// Alpha 0x40 is 64 of 255, about 25 percent, so dividers are translucent white
					// lines over the dark main colour.
					MaterialPalette.Palette.DividerColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#40FFFFFF");
					MaterialPalette.Palette.IconColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFF2F2F2");
					MaterialPalette.Palette.MainColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF252525");
					MaterialPalette.Palette.MarkerColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFFFF");
					MaterialPalette.Palette.ValidationColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFD50000");
					MaterialPalette.Palette.ComplementaryColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF5F5F5F");
					MaterialPalette.Palette.AlternativeColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3F3F3F");
					MaterialPalette.Palette.MarkerInvertedColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFFFF");
					MaterialPalette.Palette.PrimaryColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF0D0D0D");
					MaterialPalette.Palette.PrimaryNormalColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF0086AF");
					MaterialPalette.Palette.PrimaryFocusColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF9FA8DA");
					MaterialPalette.Palette.PrimaryHoverColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF006F94");
					MaterialPalette.Palette.PrimaryPressedColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF005B70");
					// The ripple colour is inverted compared with the light scheme, black here
					// instead of white.
					MaterialPalette.Palette.RippleColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF000000");
					MaterialPalette.Palette.ReadOnlyBackgroundColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#00FFFFFF");
					MaterialPalette.Palette.ReadOnlyBorderColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF7F7F7F");
					MaterialPalette.Palette.PrimaryOpacity = 0.87;
					MaterialPalette.Palette.SecondaryOpacity = 0.54;
					MaterialPalette.Palette.DisabledOpacity = 0.26;
					MaterialPalette.Palette.DividerOpacity = 0.38;
					break;
			}
		}
	}
}
