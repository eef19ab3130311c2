/*
 * Flat list of formatting commands: text styles, fonts, alignment, lists, indent, colours, links,
 * borders, shadows and more.
 */
namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
	/// <summary>
	/// Stellt eine Formatierung dar.
	/// </summary>
	public enum Formatting
	{
		/// <summary>
		/// Values count up from 0 in declaration order, so inserting or reordering members
		/// renumbers those after them.
		/// </summary>
		Bold,
		Italic,
		Underline,
		RemoveBold,
		RemoveItalic,
		RemoveUnderline,
		FontFamily,
		FontSize,
		AlignLeft,
		AlignCenter,
		AlignRight,
		BulletList,
		NumberList,
		BulletImageList,
		RemoveBullet,
		RemoveNumber,
		RemoveBullerImage,
		Indent,
		Outdent,
		Foreground,
		Background,
		Link,
		RemoveLink,
		Painter,
		Strike,
		RemoveStrike,
		SubScript,
		SuperScript,
		RemoveSpecial,
		BorderDashed,
		BorderDotted,
		BorderSolid,
		RemoveBorder,
		ShadowSlight,
		ShadowNormal,
		RemoveShadow,
		Margin,
		Style,
		AlignTop,
		AlignMiddle,
		AlignBottom,
		Metadata
	}
}
