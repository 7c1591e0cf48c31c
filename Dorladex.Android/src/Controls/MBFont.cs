/*
 * Describes a font as a family file name, a loaded typeface and a pixel size, and applies it to
 * text views, paints and CSS. FromName loads the typeface from the app's fonts asset folder and
 * keeps the file name without its extension. The bold and italic variants add .ttf back to match
 * the family constants and load the sibling file, returning the same instance when no sibling is
 * listed. Line height and font metrics are measured on first request with a throwaway TextPaint
 * and then cached.
 */
using System;
using System.Text;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Widget;

namespace Dorladex.Controls
{
	internal class MBFont
	{
		public const string FamilyPTSansRegular = "PTSans.ttf";
		public const string FamilyPTSansRegularItalic = "PTSansItalic.ttf";
		public const string FamilyPTSansRegularBold = "PTSansBold.ttf";
		public const string FamilyPTSansRegularBoldItalic = "PTSansBoldItalic.ttf";
		public const string FamilyPTSansNarrow = "PTSansNarrow.ttf";
		public const string FamilyPTSansNarrowBold = "PTSansNarrowBold.ttf";
		public const string FamilyMicrEncoding = "micrenc.ttf";

		public const string FriendlyNamePTSansRegular = "PT Sans Regular";
		public const string FriendlyNamePTSansItalic = "PT Sans Italic";
		public const string FriendlyNamePTSansBold = "PT Sans Bold";
		public const string FriendlyNamePTSansBoldItalic = "PT Sans Bold Italic";
		public const string FriendlyNamePTSansNarrow = "PT Sans Narrow";
		public const string FriendlyNamePTSansNarrowBold = "PT Sans Narrow Bold";

		/// <summary>
		/// These sizes are scaled once, when the type initializes, through MBMetrics. With a scale
		/// of 2, SizeNormal is 34 pixels.
		/// </summary>
		public static readonly float SizeExtraExtraExtraSmall = MBMetrics.Scale(10);
		public static readonly float SizeExtraExtraSmall = MBMetrics.Scale(12);
		public static readonly float SizeExtraSmall = MBMetrics.Scale(13);
		public static readonly float SizeSmall = MBMetrics.Scale(15);
		public static readonly float SizeNormal = MBMetrics.Scale(17);
		public static readonly float SizeMedium = MBMetrics.Scale(19);
		public static readonly float SizeMediumLarge = MBMetrics.Scale(21);
		public static readonly float SizeTitle = MBMetrics.Scale(24);
		public static readonly float SizeLarge = MBMetrics.Scale(26);
		public static readonly float SizeExtraLarge = MBMetrics.Scale(34);

		private readonly float size;
		private readonly Typeface typeface;
		private readonly string name;

		/// <summary>
		/// -1 marks a line height that has not been measured yet.
		/// </summary>
		private int lineHeight = -1;

		private Paint.FontMetrics metrics;

		public MBFont(string name, Typeface typeface, float size)
		{
			this.name = name;
			this.size = size;
			this.typeface = typeface;
		}

		public MBFont AsBold()
		{
			// Families with no bold sibling listed here, such as the bold ones or micrenc, come
			// back unchanged.
			switch (name + ".ttf")
			{
				case FamilyPTSansNarrow:
					return FromName(FamilyPTSansNarrowBold, size);
				case FamilyPTSansRegular:
					return FromName(FamilyPTSansRegularBold, size);
				case FamilyPTSansRegularItalic:
					return FromName(FamilyPTSansRegularBoldItalic, size);
				default:
					return this;
			}
		}

		public MBFont AsSmaller()
		{
			// Reloads the same family two scaled units smaller, which reads the typeface from
			// assets again.
			return FromName(name + ".ttf", size - MBMetrics.Scale(2));
		}

		public MBFont ToggleBold()
		{
			switch (name + ".ttf")
			{
				case FamilyPTSansNarrow:
					return FromName(FamilyPTSansNarrowBold, size);
				case FamilyPTSansRegular:
					return FromName(FamilyPTSansRegularBold, size);
				case FamilyPTSansRegularItalic:
					return FromName(FamilyPTSansRegularBoldItalic, size);
				case FamilyPTSansNarrowBold:
					return FromName(FamilyPTSansNarrow, size);
				case FamilyPTSansRegularBold:
					return FromName(FamilyPTSansRegular, size);
				case FamilyPTSansRegularBoldItalic:
					return FromName(FamilyPTSansRegularItalic, size);
				default:
					return this;
			}
		}

		public MBFont ToggleItalic()
		{
			// Narrow families have no italic pair listed, so they return this instance.
			switch (name + ".ttf")
			{
				case FamilyPTSansRegular:
					return FromName(FamilyPTSansRegularItalic, size);
				case FamilyPTSansRegularBold:
					return FromName(FamilyPTSansRegularBoldItalic, size);
				case FamilyPTSansRegularItalic:
					return FromName(FamilyPTSansRegular, size);
				case FamilyPTSansRegularBoldItalic:
					return FromName(FamilyPTSansRegularBold, size);
				default:
					return this;
			}
		}

		public int GetLineHeight()
		{
			if (lineHeight == -1)
			{
				using (TextPaint p = new TextPaint())
				{
					this.ApplyTo(p);
					// FontSpacing is rounded up, so 20.3 becomes 21. The value is measured once
					// per instance with a temporary TextPaint set up by ApplyTo.
					lineHeight = (int)Math.Ceiling(p.FontSpacing);
				}
			}

			return lineHeight;
		}

		public Paint.FontMetrics GetMetrics()
		{
			if (metrics == null)
			{
				using (TextPaint p = new TextPaint())
				{
					this.ApplyTo(p);
					metrics = p.GetFontMetrics();
				}
			}

			return metrics;
		}

		public static MBFont FromName(string name, float size)
		{
			AssetManager assets = Android.App.Application.Context.Assets;
			// The stored name is the part before the first dot, so PTSans.ttf is kept as PTSans.
			// For a name with no dot, IndexOf returns -1 and Substring throws.
			return new MBFont(name.Substring(0, name.IndexOf('.')), Typeface.CreateFromAsset(assets, "fonts/" + name), size);
		}

		public void ApplyTo(TextView textView)
		{
			textView.PaintFlags |= PaintFlags.AntiAlias | PaintFlags.LinearText;
			// The Px unit makes the TextView use size as is, with no density scaling of its own.
			// The Size constants are already scaled by MBMetrics.
			textView.SetTextSize(ComplexUnitType.Px, this.size);

			textView.SetTypeface(typeface, TypefaceStyle.Normal);
		}

		public void ApplyTo(Paint paint)
		{
			paint.Flags |= PaintFlags.AntiAlias | PaintFlags.LinearText;
			paint.TextSize = size;

			paint.SetTypeface(this.typeface);
		}

		public string ToCss()
		{
			// The family is the name without its extension, so it matches an alias of that name
			// declared through ToCssDefinition.
			return string.Format("font-family: '{0}'; font-size: {1}px;", this.name, this.size);
		}

		public static string ToCssDefinition(string alias, string fontName)
		{
			StringBuilder css = new StringBuilder();
			// Builds one @font-face rule that maps alias to fonts/fontName, for example
			// font-family 'PTSans' with src url('fonts/PTSans.ttf').
			css.Append("@font-face {");
			css.AppendFormat("font-family: '{0}';", alias);
			css.AppendFormat("src: url('fonts/{0}');", fontName);
			css.Append("}");

			return css.ToString();
		}
	}
}
