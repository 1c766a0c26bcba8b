/*
 * Node in a help table-of-contents tree. It carries a title, a target url, a newly generated Guid
 * id, a parent reference fixed at construction and its order among siblings.
 */
using System;

namespace ZennoVex.Nimbus.Help.ObjectModel
{
	public class HelpTableOfContentsNode
	{
		private System.Collections.ObjectModel.Collection<HelpTableOfContentsNode> childNodes;
		private string url;
		private string title;
		private Guid id;
		private HelpTableOfContentsNode parent;
		private int tocOrder;

		public HelpTableOfContentsNode(HelpTableOfContentsNode parent) : this(String.Empty, String.Empty, parent)
		{
		}

		public HelpTableOfContentsNode(string title, HelpTableOfContentsNode parent) : this(title, String.Empty, parent)
		{
		}

		/// <summary>
		/// Title and url must be non-null. The parent is only stored, so the caller must add the
		/// node to the parent's ChildNodes itself.
		/// </summary>
		public HelpTableOfContentsNode(string title, string url, HelpTableOfContentsNode parent)
		{
			if (title == null)
			{
				throw new ArgumentNullException("title");
			}

			if (url == null)
			{
				throw new ArgumentNullException("url");
			}
						
			this.childNodes = new System.Collections.ObjectModel.Collection<HelpTableOfContentsNode>();
			this.url = url;
			this.title = title;
			// Each instance gets a new Guid, so two nodes with the same title and url still have
			// distinct ids.
			this.id = Guid.NewGuid();
			this.parent = parent;
		}

		public System.Collections.ObjectModel.Collection<HelpTableOfContentsNode> ChildNodes
		{
			get
			{
				return this.childNodes;
			}
		}

		public string Url
		{
			get
			{
				return this.url;
			}

			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				this.url = value;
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
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				this.title = value;
			}
		}

		public Guid Id
		{
			get
			{
				return this.id;
			}
		}

		public HelpTableOfContentsNode Parent
		{
			get
			{
				return this.parent;
			}
		}

		/// <summary>
		/// Position among siblings, set by HelpProject.FinalizeTableOfContents; it stays zero until
		/// that runs.
		/// </summary>
		public int TocOrder
		{
			get
			{
				return this.tocOrder;
			}

			set
			{
				this.tocOrder = value;
			}
		}
	}
}
