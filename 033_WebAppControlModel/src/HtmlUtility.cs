/*
 * Sanitizes an HTML string by parsing it with HtmlAgilityPack and rewriting its elements in one
 * pass over a snapshot of the tree. Script, style, iframe and object elements are removed with
 * their content. Other elements outside the whitelist are unwrapped, and whitelisted elements lose
 * event-handler and script-URL attributes.
 */
using System;
using System.Linq;
using HtmlAgilityPack;

namespace WebApp.ControlModel
{
	/// <summary>
	/// Cleans HTML from rich-text input and labels: tags outside the whitelist are dropped (their
	/// text stays), script/style contents go, and event handlers and script URLs are removed.
	/// </summary>
	public static class HtmlUtility
	{
		private static readonly string[] _tagWhitelist = {
			"p", "br", "b", "strong", "i", "em", "u", "s", "strike", "sub", "sup", "span", "div", "font",
			"ul", "ol", "li", "a", "img", "h1", "h2", "h3", "h4", "h5", "h6", "blockquote", "pre", "code", "hr",
			"table", "thead", "tbody", "tfoot", "tr", "td", "th", "caption", "colgroup", "col" };

		public static string[] GetTagWhitelist()
		{
			// A copy is returned, so callers cannot change the shared whitelist.
			return (string[])_tagWhitelist.Clone();
		}

		public static string SanitizeHtml(string html)
		{
			if (string.IsNullOrEmpty(html))
				return html;
			HtmlDocument doc = new HtmlDocument();
			doc.LoadHtml(html);
			// The node list is copied first because the loop removes and moves nodes. Children of
			// an unwrapped element are still in the copy and get checked later.
			foreach (HtmlNode node in doc.DocumentNode.Descendants().ToList())
			{
				if (node.NodeType != HtmlNodeType.Element)
					continue;
				if (node.Name == "script" || node.Name == "style" || node.Name == "iframe" || node.Name == "object")
				{
					node.Remove();
					continue;
				}
				if (!_tagWhitelist.Contains(node.Name))
				{
					HtmlNode parent = node.ParentNode;
					if (parent == null)
						continue;
					// Moving the children before the element keeps their content in place. For
					// example, "<x>a<b>c</b></x>" becomes "a<b>c</b>".
					foreach (HtmlNode child in node.ChildNodes.ToList())
						parent.InsertBefore(child, node);
					node.Remove();
					continue;
				}
				foreach (HtmlAttribute att in node.Attributes.ToList())
				{
					// Trimming stops leading spaces from hiding the scheme, and a null value
					// counts as empty.
					string value = (att.Value ?? "").Trim();
					if (att.Name.StartsWith("on", StringComparison.OrdinalIgnoreCase)
						|| value.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase)
						|| value.StartsWith("vbscript:", StringComparison.OrdinalIgnoreCase))
						att.Remove();
				}
			}
			return doc.DocumentNode.OuterHtml;
		}
	}
}
