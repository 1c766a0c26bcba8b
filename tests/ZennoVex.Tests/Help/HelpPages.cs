namespace ZennoVex.Tests.Help
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>The pages that a help generator wrote, read back.</summary>
    internal static class HelpPages
    {
        /// <summary>The token forms that the generators replace, and markup that a fragment left to be encoded.</summary>
        private static readonly Regex TemplateToken = new Regex(@"%[\w\-]+%|%%|@@[\w\-]+@@|##\w+##|\$\$|<% |\?\?nimbus|__[A-Za-z]\w*__|&lt;span");

        public static void AssertNoTemplateToken(string output)
        {
            var pages = Directory.GetFiles(output, "*", SearchOption.AllDirectories).Where(f => f.EndsWith(".htm", StringComparison.OrdinalIgnoreCase)).ToList();
            Assert.NotEmpty(pages);
            Assert.All(pages, page => Assert.DoesNotMatch(TemplateToken, File.ReadAllText(page)));
        }
    }
}
