/*
 * Represents one help topic page and, when constructed, scans the page's HTML with regular
 * expressions to collect Microsoft Help metadata keywords and titles. Id, F, K and A meta values
 * go into separate keyword collections, and two specific Id values also set the default-page and
 * home-page flags. The earliest h1 or title element supplies the table-of-contents title. Any
 * parsing failure is rethrown wrapped with the topic's node path.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;


namespace ZennoVex.Nimbus.Help.ObjectModel
{
	public class HelpTopic : HelpItem
	{
		/// <summary>
		/// Matches Microsoft.Help meta tags with the name and content attributes in either order,
		/// and each tag needs whitespace before "/&gt;". Matches from the title and topicversion
		/// alternatives have no name group, so ParseHtml passes over them.
		/// </summary>
		private static Regex metadataRegex = new Regex(
			@"
				<meta \s+ name=""Microsoft.Help.(?<name>K|F|A|Id)"" \s+ content=""(?<value>[^""]+)"" \s+ /> |
				<meta \s+ content=""(?<value>[^""]+)"" \s+ name=""Microsoft.Help.(?<name>K|F|A|Id)"" \s+ /> |
				(?<!\<div\ class=""code""\>) # Do not match these two if they're inside a code example.
				(?<!\<div\ class=""Control\ Table""\>) # Do not match these two if they're inside a code example.
				<h1> (?<title>[^<]+) </h1> |
				<title> (?<title>[^<]+) </title> |
				<topicversion .* \s+ tocTitle=""(?<tocTitle>[^""]+)"" />			
			", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);

		/// <summary>
		/// Whichever of h1 or title occurs first in the text wins, because Match returns the
		/// earliest match.
		/// </summary>
		private static Regex titleRegex = new Regex(
			@"
				<h1> (?<title>[^<]+) </h1> | 
				<title> (?<title>[^<]+) </title>
			", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);
			
		/// <summary>
		/// Matches only the title element and is used for RLTitle.
		/// </summary>
		private static Regex rlTitleRegex = new Regex(
			@"
				<title> (?<title>[^<]+) </title>
			", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);

		private string tocTitle;
		private string rlTitle;
		private Collection<string> kindex;
		private Collection<string> findex;
		private Collection<string> aindex;
		private Collection<string> nindex;

		private bool isDefaultPage;
		private bool isHomePage;

		private string alias;
		private int helpContextId;

		private List<HelpTableOfContentsNode> realizedContent;

		public HelpTopic(string nodePath, string html) : this(nodePath, html, String.Empty, 0)
		{
		}

		/// <summary>
		/// html and alias must be non-null. Through the shorter constructor, alias is empty and the
		/// help context id is 0.
		/// </summary>
		public HelpTopic(string nodePath, string html, string alias, int helpContextId) : base(nodePath)
		{
			if (html == null)
			{
				throw new ArgumentNullException("html");
			}

			if (alias == null)
			{
				throw new ArgumentNullException("alias");
			}

			this.alias = alias;
			this.helpContextId = helpContextId;
			this.tocTitle = String.Empty;
			this.rlTitle = String.Empty;
			this.kindex = new Collection<string>();
			this.findex = new Collection<string>();
			this.aindex = new Collection<string>();
			this.nindex = new Collection<string>();

			this.realizedContent = new List<HelpTableOfContentsNode>();

			// Any exception from parsing is rethrown as InvalidOperationException naming nodePath,
			// with the original exception kept as the inner exception.
			try
			{
				this.ParseHtml(html);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "While parsing the HTML for help topic file '{0}' an exception occurred.", nodePath), ex);
			}
		}

		public string TocTitle
		{
			get
			{
				return this.tocTitle;
			}
		}

		public string RLTitle
		{
			get
			{
				return this.rlTitle;
			}
		}		

		public Collection<string> KIndex
		{
			get
			{
				return this.kindex;
			}
		}

		public Collection<string> FIndex
		{
			get
			{
				return this.findex;
			}
		}

		public Collection<string> AIndex
		{
			get
			{
				return this.aindex;
			}
		}

		public Collection<string> NIndex
		{
			get
			{
				return this.nindex;
			}
		}						

		public string Alias
		{
			get
			{
				return this.alias;
			}
		}

		public int HelpContextId
		{
			get
			{
				return this.helpContextId;
			}
		}
		
		public bool IsDefaultPage
		{
			get
			{
				return this.isDefaultPage;
			}
		}

		public bool IsHomePage
		{
			get
			{
				return this.isHomePage;
			}
		}

		public List<HelpTableOfContentsNode> RealizedContent
		{
			get
			{
				return this.realizedContent;
			}
		}

		private void ParseHtml(string html)
		{
			// Extract the Id, K, F, and A index keywords.
			foreach (Match match in metadataRegex.Matches(html))
			{
				string matchName = match.Groups["name"].Value;
				string matchValue = match.Groups["value"].Value;

				// The regex matches names case-insensitively, and upper-casing here sends "id",
				// "Id" and "ID" to the same case.
				switch (matchName.ToUpperInvariant())
				{
					case "ID":
						// Every Id value is kept, including the two that also set a flag.
						this.nindex.Add(matchValue);

						if (matchValue == "default_page_Custom_HelpFileName.htm")
						{
							this.isDefaultPage = true;
						}
						else if (matchValue == "home_page_Custom_HelpFileName.htm")
						{
							this.isHomePage = true;
						}
						break;

					case "F":
						this.findex.Add(matchValue);
						break;

					case "K":
						this.kindex.Add(matchValue);
						break;

					case "A":
						this.aindex.Add(matchValue);
						break;
				}
			}

			// Extract the title.
			Match titleMatch = titleRegex.Match(html);
			// For example, "<h1>Intro</h1>...<title>Guide</title>" gives TocTitle "Intro" and
			// RLTitle "Guide"; if neither element is present, both stay empty.
			if (titleMatch.Success)
			{
				this.tocTitle = titleMatch.Groups["title"].Value;
			}
			
			Match rlTitleMatch = rlTitleRegex.Match(html);
			if (rlTitleMatch.Success)
			{
				this.rlTitle = rlTitleMatch.Groups["title"].Value;
			}
		}
	}
}
