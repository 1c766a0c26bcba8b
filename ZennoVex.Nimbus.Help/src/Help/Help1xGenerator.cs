/*
 * Builds the five text files of an HTML Help 1.x project from a HelpProject: a context map (.hm),
 * an alias file (.alias), a project file (.hhp), a table of contents (.hhc) and an index (.hhk).
 * Each file's text comes from a resource template in Help1xTemplate, and StringBuilder.Replace
 * fills placeholders such as "<PATH>" or "<INDENT>" in it with project values. WriteAllFiles names
 * every file after project.Name through the Get...FilePath helpers. The .hhp content refers to the
 * other four files by those same helpers, so the names written and the names referenced always
 * agree. The contents file recurses through the table-of-contents tree, adding one tab of indent
 * per level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;

using ZennoVex.Nimbus.Help.ObjectModel;

namespace ZennoVex.Nimbus.Help
{
    public class Help1xGenerator
    {
        /// <summary>
        /// Validates both arguments, then writes each file into outputFolder. The content methods
        /// are instance methods, so a generator object is created for them.
        /// </summary>
        public static void WriteAllFiles(HelpProject project, string outputFolder)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (outputFolder == null)
            {
                throw new ArgumentNullException("outputFolder");
            }

            Help1xGenerator generator = new Help1xGenerator();

            // File.WriteAllText overwrites any existing file, and the folder must already exist.
            // If a later write throws, the files written before it stay on disk.
            File.WriteAllText(Path.Combine(outputFolder, GetHelpContextMapFilePath(project)), generator.GetHelpContextMapFileContent(project));
            File.WriteAllText(Path.Combine(outputFolder, GetHelpContextAliasFilePath(project)), generator.GetHelpContextAliasFileContent(project));
            File.WriteAllText(Path.Combine(outputFolder, GetHhpFilePath(project)), generator.GetHhpFileContent(project));
            File.WriteAllText(Path.Combine(outputFolder, GetHhcFilePath(project)), generator.GetHhcFileContent(project));
            File.WriteAllText(Path.Combine(outputFolder, GetHhkFilePath(project)), generator.GetHhkFileContent(project));
        }

        public static string GetHelpContextAliasFilePath(HelpProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            // The project name is used as is, so a project named "Guide" yields "Guide.alias"; the
            // other path helpers differ only in the extension.
            return string.Format(CultureInfo.InvariantCulture, "{0}.alias", project.Name);
        }

        public static string GetHelpContextMapFilePath(HelpProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}.hm", project.Name);
        }

        public static string GetHhpFilePath(HelpProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}.hhp", project.Name);
        }

        public static string GetHhcFilePath(HelpProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}.hhc", project.Name);
        }

        public static string GetHhkFilePath(HelpProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}.hhk", project.Name);
        }

        public string GetHelpContextAliasFileContent(HelpProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            StringBuilder valueBuilder = new StringBuilder();

            foreach (HelpTopic topic in project.Topics)
            {
                // A topic with an empty Alias is left out. The map file uses the same test, so the
                // alias file and the map file list the same topics in the same order.
                if (topic.Alias.Length > 0)
                {
                    valueBuilder.Append(GetHelpContextAliasString(topic.Alias, topic.NodePath));
                }
            }

            return valueBuilder.ToString();
        }

        public string GetHelpContextMapFileContent(HelpProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            StringBuilder valueBuilder = new StringBuilder();

            foreach (HelpTopic topic in project.Topics)
            {
                if (topic.Alias.Length > 0)
                {
                    // The numeric id is formatted with the invariant culture, so the output does
                    // not depend on the machine's regional settings.
                    valueBuilder.Append(GetHelpContextMapString(topic.Alias, topic.HelpContextId));
                }
            }

            return valueBuilder.ToString();
        }

        public string GetHhpFileContent(HelpProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            // Replace changes every occurrence of a placeholder and leaves the text unchanged when
            // the template lacks it. The window title reuses the project name.
            StringBuilder contentBuilder = new StringBuilder(Help1xTemplate.GetCompilerTemplate());

            contentBuilder.Replace("<PROJECTNAME>", project.Name);
            contentBuilder.Replace("<TITLE>", project.Name);
            contentBuilder.Replace("<CONTENTSFILE>", GetHhcFilePath(project));
            contentBuilder.Replace("<INDEXFILE>", GetHhkFilePath(project));
            contentBuilder.Replace("<LINKMAPFILE>", GetHelpContextAliasFilePath(project));
            contentBuilder.Replace("<CONTEXTMAPFILE>", GetHelpContextMapFilePath(project));
            // One compiler-files template entry per topic, followed by one per binary item.
            contentBuilder.Replace("<FILES>", GetAllHhpFiles(project));
            // The default and home topics are read from the project's index, not from its table of
            // contents.
            contentBuilder.Replace("<INDEXDEFAULTTOPIC>", project.Index.DefaultTopic);
            contentBuilder.Replace("<INDEXHOMETOPIC>", project.Index.HomeTopic);

            return contentBuilder.ToString();
        }

        public string GetHhcFileContent(HelpProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            StringBuilder contentBuilder = new StringBuilder(Help1xTemplate.GetContentsTemplate());

            // The root's own entry is not written; its direct children start at an indent of one
            // tab.
            contentBuilder.Replace("<HHCNODES>", GetHhcNode(project.TableOfContents.ChildNodes, 1));

            return contentBuilder.ToString();
        }

        public string GetHhkFileContent(HelpProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            StringBuilder contentBuilder = new StringBuilder(Help1xTemplate.GetIndexTemplate());

            // The index template uses the same "<HHCNODES>" placeholder as the contents template.
            contentBuilder.Replace("<HHCNODES>", GetHhcNode(project.Index));

            return contentBuilder.ToString();
        }

        private string GetHhcNode(HelpIndex index)
        {
            StringBuilder value = new StringBuilder();

            // Each index name becomes one inner node that wraps that name's topics, all at an
            // indent of one tab. The index is not nested any deeper.
            foreach (string nodeName in index.GetNodeNames())
            {
                value.Append(GetHhcNode(index.GetTopics(nodeName), nodeName, 1));
            }

            return value.ToString();
        }

        private static string GetHelpContextAliasString(string alias, string nodePath)
        {
            StringBuilder helpContextAliasString = new StringBuilder(Help1xTemplate.GetContextAliasTemplate());

            // The alias is passed through GetAddCondIfNeeded before it is inserted, just as in the
            // map string below.
            helpContextAliasString.Replace("<ALIAS>", GetAddCondIfNeeded(alias));
            helpContextAliasString.Replace("<NODEPATH>", nodePath);

            return helpContextAliasString.ToString();
        }

        private static string GetHelpContextMapString(string alias, int helpContextId)
        {
            StringBuilder helpContextAliasString = new StringBuilder(Help1xTemplate.GetContextMapTemplate());

            helpContextAliasString.Replace("<ALIAS>", GetAddCondIfNeeded(alias));
            helpContextAliasString.Replace("<ID>", helpContextId.ToString(CultureInfo.InvariantCulture));

            return helpContextAliasString.ToString();
        }

        private static string GetAddCondIfNeeded(string alias)
        {
            // Every "|" becomes "&gt;&lt;", so "a|b" is written as "a&gt;&lt;b" in both the alias
            // and the map file.
            return alias.Replace("|", "&gt;&lt;");
        }

        private static string GetAllHhpFiles(HelpProject project)
        {
            StringBuilder value = new StringBuilder();

            // Topics come first and binaries second, so the file list keeps that order.
            foreach (HelpTopic topic in project.Topics)
            {
                value.Append(GetHhpFileString(topic));
            }

            foreach (HelpItem image in project.Binaries)
            {
                value.Append(GetHhpFileString(image));
            }

            return value.ToString();
        }

        private static string GetHhpFileString(HelpItem item)
        {
            StringBuilder value = new StringBuilder(Help1xTemplate.GetCompilerFilesTemplate());

            value.Replace("<PATH>", item.NodePath);

            return value.ToString();
        }

        private static string GetHhcNode(HelpTopic[] index, string nodeName, int tabCount)
        {
            StringBuilder subindexBuilder = new StringBuilder(Help1xTemplate.GetInnerNodeTemplate());

            // The replacements run in sequence on one builder. Text inserted by an earlier step,
            // such as the node name or the topic entries, is also searched by later steps.
            // "<INDENT>" and "<INDENT+1>" never match each other. The topics are indented at the
            // same tabCount as the wrapping node.
            return subindexBuilder.Replace("<NODENAME>", nodeName).Replace("<TOPIC>", GetHhcNode(index, tabCount)).Replace("<INDENT>", GetIndent(tabCount)).Replace("<INDENT+1>", GetIndent(tabCount + 1)).ToString();
        }

        private static string GetHhcNode(HelpTopic[] index, int tabCount)
        {
            StringBuilder topicBuilder = new StringBuilder();

            foreach (HelpTopic topic in index)
            {
                string path = topic.NodePath;

                // Only one leading slash is removed, so "/docs/a.htm" becomes "docs/a.htm" and
                // "//x" becomes "/x".
                if (path.StartsWith("/", StringComparison.Ordinal))
                {
                    path = path.Substring(1, path.Length - 1);
                }

                topicBuilder.Append(GetHhcNode(path, topic.RLTitle, tabCount));
            }

            return topicBuilder.ToString();
        }

        private static string GetHhcNode(string path, string title, int tabCount)
        {
            StringBuilder topicBuilder = new StringBuilder(Help1xTemplate.GetTopicTemplate());

            topicBuilder.Replace("<KEYWORD>", title);
            topicBuilder.Replace("<PATH>", path);
            topicBuilder.Replace("<INDENT>", GetIndent(tabCount));
            topicBuilder.Replace("<INDENT+1>", GetIndent(tabCount + 1));

            return topicBuilder.ToString();
        }

        private string GetHhcNode(IEnumerable<HelpTableOfContentsNode> nodes, int tabCount)
        {
            StringBuilder value = new StringBuilder();

            foreach (HelpTableOfContentsNode node in nodes)
            {
                value.Append(GetHhcNode(node, tabCount));
            }

            return value.ToString();
        }

        private string GetHhcNode(HelpTableOfContentsNode node, int tabCount)
        {
            string nodeChars = string.Empty;

            // A node with children uses the node template with its children nested inside; a node
            // without children uses the leaf template.
            if (node.ChildNodes.Count > 0)
            {
                nodeChars = GetChildHhcNode(node, tabCount);
            }
            else
            {
                nodeChars = GetLeafHhcNode(node, tabCount);
            }

            return nodeChars;
        }

        private string GetChildHhcNode(HelpTableOfContentsNode node, int tabCount)
        {
            StringBuilder nodeBuilder = new StringBuilder(Help1xTemplate.GetNodeTemplate());

            // Children are rendered first, one tab deeper. Top-level nodes sit at one tab, their
            // children at two and their grandchildren at three.
            string childChars = this.GetHhcNode(node.ChildNodes, tabCount + 1);
            string nodeTitle = node.Title;
            string nodeUrl = node.Url;

            // The leading slash is stripped here as in the leaf case, but an empty URL does not
            // drop a parent node. A parent with Url "/" is still written, with an empty path.
            if (nodeUrl.StartsWith("/", StringComparison.Ordinal))
            {
                nodeUrl = nodeUrl.Substring(1, nodeUrl.Length - 1);
            }

            // "<CHILDREN>" is filled first. The later replacements therefore also scan the
            // children's finished text, which matters only if a title or URL contains placeholder
            // text.
            nodeBuilder.Replace("<CHILDREN>", childChars);
            nodeBuilder.Replace("<KEYWORD>", nodeTitle);
            nodeBuilder.Replace("<PATH>", nodeUrl);
            nodeBuilder.Replace("<INDENT>", GetIndent(tabCount));
            nodeBuilder.Replace("<INDENT+1>", GetIndent(tabCount + 1));

            return nodeBuilder.ToString();
        }

        private static string GetLeafHhcNode(HelpTableOfContentsNode node, int tabCount)
        {
            StringBuilder nodeBuilder = new StringBuilder(Help1xTemplate.GetLeafNodeTemplate());

            string nodeTitle = node.Title;
            string nodeUrl = node.Url;

            if (nodeUrl.StartsWith("/", StringComparison.Ordinal))
            {
                nodeUrl = nodeUrl.Substring(1, nodeUrl.Length - 1);
            }

            // Skip empty page
            if (nodeUrl.Length > 0)
            {
                // Add leaf node tags
                nodeBuilder = nodeBuilder.Replace("<KEYWORD>", nodeTitle);
                nodeBuilder = nodeBuilder.Replace("<PATH>", nodeUrl);
                nodeBuilder = nodeBuilder.Replace("<INDENT>", GetIndent(tabCount));
                nodeBuilder = nodeBuilder.Replace("<INDENT+1>", GetIndent(tabCount + 1));
            }
            else
            {
                // An empty URL yields an empty string, so the leaf vanishes from the contents. For
                // example, Url "/" strips to "" and nothing is emitted for that node.
                nodeBuilder = new StringBuilder();
            }

            return nodeBuilder.ToString();
        }

        private static string GetIndent(int tabCount)
        {
            StringBuilder indent = new StringBuilder();
            // tabCount 3 gives three tab characters and 0 gives an empty string; a negative count
            // makes Append throw ArgumentOutOfRangeException.
            indent.Append('\t', tabCount);
            return indent.ToString();
        }
    }
}
