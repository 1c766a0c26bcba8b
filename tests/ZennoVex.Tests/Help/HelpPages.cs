namespace ZennoVex.Tests.Help
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using Xunit;

    /// <summary>The pages that a help generator wrote, read back.</summary>
    internal static class HelpPages
    {
        /// <summary>The token forms that the generators replace, and markup that a fragment left to be encoded.</summary>
        private static readonly Regex TemplateToken = new Regex(@"%[\w\-]+%|%%|@@[\w\-]+@@|##\w+##|\$\$|<% |\?\?nimbus|__[A-Za-z]\w*__|&lt;span");

        /// <summary>The text of a page's Help 3 copy, its white space collapsed, as a reader sees a syntax line.</summary>
        public static string Text(string output, string page)
        {
            var path = Path.Combine(output, "Help3", "Help", Path.ChangeExtension(page, ".htm"));
            return Regex.Replace(XDocument.Load(path, LoadOptions.PreserveWhitespace).Root.Value, @"\s+", " ");
        }

        /// <summary>The style sheet that the pages link by its bare name stands beside the pages at the output root and in the Help 3 folder.</summary>
        public static void AssertStyleSheetBesidePages(string output)
        {
            Assert.True(File.Exists(Path.Combine(output, "styles.css")));
            Assert.True(File.Exists(Path.Combine(output, "Help3", "Help", "styles.css")));
        }

        public static void AssertNoTemplateToken(string output)
        {
            var pages = Directory.GetFiles(output, "*", SearchOption.AllDirectories).Where(f => f.EndsWith(".htm", StringComparison.OrdinalIgnoreCase)).ToList();
            Assert.NotEmpty(pages);
            Assert.All(pages, page => Assert.DoesNotMatch(TemplateToken, File.ReadAllText(page)));
        }
    }
}
