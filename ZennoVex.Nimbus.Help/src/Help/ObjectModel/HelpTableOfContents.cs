

/*
 * Root of a help table of contents; it holds only the top-level nodes, and each node keeps its own
 * children.
 */
namespace ZennoVex.Nimbus.Help.ObjectModel
{
	public class HelpTableOfContents
	{
		private System.Collections.ObjectModel.Collection<HelpTableOfContentsNode> childNodes;

		public HelpTableOfContents()
		{
			this.childNodes = new System.Collections.ObjectModel.Collection<HelpTableOfContentsNode>();
		}

		public System.Collections.ObjectModel.Collection<HelpTableOfContentsNode> ChildNodes
		{
			get
			{
				return this.childNodes;
			}
		}
	}
}
