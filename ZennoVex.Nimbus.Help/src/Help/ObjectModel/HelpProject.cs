/*
 * Holds one help project: its topics, binary items, table of contents, index and descriptive
 * metadata. Topics are looked up by node path, and FinalizeTableOfContents walks the
 * table-of-contents tree to record each node's position among its siblings.
 */
using System;
using System.Collections.Generic;


namespace ZennoVex.Nimbus.Help.ObjectModel
{
	public class HelpProject  
	{
		private List<HelpTopic> topics;
		private List<HelpItem> binaries;

		private string name;
		private string copyright;
		private string description;

		private HelpTableOfContents tableOfContents;
		private HelpIndex index;

		private string title;
		private string vendor;
		private string product;
		private string locale;
				
		private string tocRootContent;
		private string tocRootNodeId;

		/// <summary>
		/// Uses "en-US" as the locale.
		/// </summary>
		public HelpProject(string name) : this(name, "en-US") { }

		public HelpProject(string name, string locale)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			this.topics = new List<HelpTopic>();
			this.binaries = new List<HelpItem>();
			this.name = name;
			this.copyright = String.Empty;
			this.description = String.Empty;
			this.tableOfContents = new HelpTableOfContents();
			this.index = new HelpIndex();

			this.Locale = locale;
		}

		public string Name
		{
			get
			{
				return this.name;
			}

			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				
				this.name = value;
			}
		}

		public string Copyright
		{
			get
			{
				return this.copyright;
			}

			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				
				this.copyright = value;
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}

			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				
				this.description = value;
			}
		}

		/// <summary>
		/// Returns the live list, so callers add topics directly to it; Binaries works the same
		/// way.
		/// </summary>
		public List<HelpTopic> Topics
		{
			get
			{
				return this.topics;
			}
		}

		public List<HelpItem> Binaries
		{
			get
			{
				return this.binaries;
			}
		}

		public HelpTableOfContents TableOfContents
		{
			get
			{
				return this.tableOfContents;
			}
		}

		public HelpIndex Index
		{
			get
			{
				return this.index;
			}
		}

		public string Title
		{
			get
			{
				return this.title;
			}

			set
			{
				this.title = value;
			}
		}

		public string Vendor
		{
			get
			{
				return this.vendor;
			}

			set
			{
				this.vendor = value;
			}
		}

		public string Product
		{
			get
			{
				return this.product;
			}

			set
			{
				this.product = value;
			}
		}

		public string Locale
		{
			get
			{
				return this.locale;
			}

			set
			{
				this.locale = value;
			}
		}

		public string TocRootContent
		{
			get
			{
				return this.tocRootContent;
			}

			set
			{
				this.tocRootContent = value;
			}
		}

		public string TocRootNodeId
		{
			get
			{
				return this.tocRootNodeId;
			}

			set
			{
				this.tocRootNodeId = value;
			}
		}

		/// <summary>
		/// Scans the topics in order and returns the first whose NodePath equals nodePath by
		/// ordinal string comparison, or null when none matches.
		/// </summary>
		public HelpTopic FindTopic(string nodePath)
		{
			HelpTopic result = null;

			foreach (HelpTopic topic in this.Topics)
			{
				if (topic.NodePath == nodePath)
				{
					result = topic;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Numbers each set of siblings from zero, depth first. For example, top-level nodes A and
		/// B get 0 and 1, and A's two children also get 0 and 1.
		/// </summary>
		public void FinalizeTableOfContents()
		{
			this.FinalizeNodesInToc(null, this.TableOfContents.ChildNodes);
		}

		private void FinalizeNodesInToc(HelpTableOfContentsNode parent, System.Collections.ObjectModel.Collection<HelpTableOfContentsNode> children)
		{
			if (parent != null)
			{
				this.FindTopic(parent.Url);
			}
			
			// The counter restarts at zero for each sibling set, so TocOrder is meaningful only
			// relative to a node's siblings.
			int index = 0;
			foreach (HelpTableOfContentsNode child in children)
			{
				child.TocOrder = index++;

				// Leaf nodes are not descended into, but they still receive their order above.
				if (child.ChildNodes != null && child.ChildNodes.Count > 0)
				{
					this.FinalizeNodesInToc(child, child.ChildNodes);
				}
			}
		}
    }
}
