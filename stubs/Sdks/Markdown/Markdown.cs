// Stand-in for MarkdownSharp's Markdown (MarkdownSharp), with which the article, help and biller-issue screens and
// MarkdownToMarkupConverter turn Markdown into HTML; the conversion is handed on to Markdig.
namespace MarkdownSharp
{
	public class Markdown
	{
		/// <summary>
		/// The HTML of the Markdown text; no text gives an empty string, as with MarkdownSharp.
		/// </summary>
		public string Transform(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}

			return Markdig.Markdown.ToHtml(text);
		}
	}
}
