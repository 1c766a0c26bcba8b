using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using HtmlAgilityPack;
using ZennoVex.Nimbus.Help.ObjectModel;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Writes the Help 3 (Help Viewer) content of a help project: each topic as a well-formed XHTML
    /// page under &lt;output&gt;/&lt;help3 folder&gt;/Help, carrying its Help Viewer id, table of
    /// contents parent and order; the binaries beside them; the pages packed into
    /// &lt;base name&gt;.mshc; and the media file HelpContentSetup.msha that MergeHelp3Content takes.
    /// </summary>
    public static class Help30Generator
    {
        private const string MediaFileName = "HelpContentSetup.msha";
        private const string MediaNamespace = "http://schemas.microsoft.com/VisualStudio/2008/DocumentLibrarySchema";
        private static readonly XNamespace Xhtml = "http://www.w3.org/1999/xhtml";

        public static void WriteAllFiles(HelpProject project, string outputFolder, string help3OutputFolder, string baseName, bool signed)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (outputFolder == null)
            {
                throw new ArgumentNullException("outputFolder");
            }

            var help3Folder = Path.Combine(outputFolder, help3OutputFolder ?? string.Empty);
            var topicsFolder = Path.Combine(help3Folder, "Help");
            FolderUtility.EnsureExists(topicsFolder);

            if (string.IsNullOrEmpty(baseName))
            {
                baseName = project.Name;
            }

            // Ids are the topics' file names without extension; the table of contents gives each
            // topic its parent and its order among its siblings. A topic listed twice is one topic,
            // written once.
            var topics = project.Topics.GroupBy(t => t.NodePath, StringComparer.OrdinalIgnoreCase).Select(g => g.First()).ToList();
            var ids = topics.ToDictionary(t => t.NodePath, t => GetTopicId(t.NodePath), StringComparer.OrdinalIgnoreCase);
            var tocEntries = new Dictionary<string, Tuple<string, int>>(StringComparer.OrdinalIgnoreCase);
            var rootId = string.IsNullOrEmpty(project.TocRootContent) ? "-1" : (project.TocRootNodeId ?? GetTopicId(project.Name));
            AddTocEntries(project.TableOfContents.ChildNodes, rootId, ids, tocEntries);

            if (!string.IsNullOrEmpty(project.TocRootContent))
            {
                WriteTopic(topicsFolder, rootId, project.Title ?? project.Name, project.TocRootContent, "-1", 0, project.Locale, ids);
            }

            foreach (var topic in topics)
            {
                var id = ids[topic.NodePath];
                Tuple<string, int> tocEntry;
                var parent = tocEntries.TryGetValue(topic.NodePath, out tocEntry) ? tocEntry.Item1 : null;
                var order = tocEntry == null ? 0 : tocEntry.Item2;
                var title = !string.IsNullOrEmpty(topic.TocTitle) ? HtmlEntity.DeEntitize(topic.TocTitle) : id;
                WriteTopic(topicsFolder, id, title, File.ReadAllText(Path.Combine(outputFolder, topic.NodePath)), parent, order, project.Locale, ids);
            }

            foreach (var binary in project.Binaries)
            {
                var target = Path.Combine(topicsFolder, binary.NodePath);
                FolderUtility.EnsureContainingFolderExists(target);
                File.Copy(Path.Combine(outputFolder, binary.NodePath), target, true);
            }

            var packagePath = Path.Combine(help3Folder, baseName + ".mshc");
            File.Delete(packagePath);
            ZipFile.CreateFromDirectory(topicsFolder, packagePath);

            // Signed content is shipped as a signed cabinet holding the package, so the media file
            // names the cabinet instead.
            var packageFileName = baseName + (signed ? ".cab" : ".mshc");
            XNamespace ns = MediaNamespace;
            new XDocument(
                new XElement(ns + "MSHelpMedia",
                    new XElement(ns + "MSHelpMediaContent",
                        new XElement(ns + "package",
                            new XAttribute("main", "True"),
                            new XElement(ns + "contentToInclude",
                                new XElement(ns + "Vendor", project.Vendor ?? string.Empty),
                                new XElement(ns + "BookList", project.Title ?? project.Name),
                                new XElement(ns + "Moniker", project.Product ?? project.Name),
                                new XElement(ns + "baseContentDirectory", new XElement(ns + "location", new XAttribute("path", packageFileName))))))))
                .Save(Path.Combine(help3Folder, MediaFileName));
        }

        private static string GetTopicId(string nodePath)
        {
            return Path.GetFileNameWithoutExtension(nodePath);
        }

        private static void AddTocEntries(IEnumerable<HelpTableOfContentsNode> nodes, string parentId, Dictionary<string, string> ids, Dictionary<string, Tuple<string, int>> tocEntries)
        {
            foreach (var node in nodes)
            {
                var id = parentId;
                if (!string.IsNullOrEmpty(node.Url) && ids.ContainsKey(node.Url))
                {
                    if (!tocEntries.ContainsKey(node.Url))
                    {
                        tocEntries.Add(node.Url, Tuple.Create(parentId, node.TocOrder));
                    }

                    id = ids[node.Url];
                }

                AddTocEntries(node.ChildNodes, id, ids, tocEntries);
            }
        }

        private static void WriteTopic(string folder, string id, string title, string html, string tocParent, int tocOrder, string locale, Dictionary<string, string> ids)
        {
            var document = new HtmlDocument();
            document.LoadHtml(html);
            var body = document.DocumentNode.SelectSingleNode("//body") ?? document.DocumentNode;

            var head = new XElement(Xhtml + "head",
                new XElement(Xhtml + "title", title),
                Meta("Microsoft.Help.Id", id),
                Meta("Microsoft.Help.Locale", locale ?? "en-US"),
                Meta("Microsoft.Help.TopicLocale", locale ?? "en-US"),
                Meta("Title", title));
            if (tocParent != null)
            {
                head.Add(Meta("Microsoft.Help.TocParent", tocParent));
                head.Add(Meta("Microsoft.Help.TocOrder", tocOrder.ToString(CultureInfo.InvariantCulture)));
            }

            var values = ids.Values.ToList();
            var page = new XDocument(
                new XElement(Xhtml + "html",
                    head,
                    new XElement(Xhtml + "body", body.ChildNodes.Select(n => ToXml(n, values)))));
            page.Save(Path.Combine(folder, id + ".htm"));
        }

        private static XElement Meta(string name, string content)
        {
            return new XElement(Xhtml + "meta", new XAttribute("name", name), new XAttribute("content", content));
        }

        /// <summary>
        /// Copies an HTML node into XHTML. Comments, scripts and names that are not XML names are
        /// dropped; links to other topics become Help Viewer links.
        /// </summary>
        private static object ToXml(HtmlNode node, List<string> ids)
        {
            switch (node.NodeType)
            {
                case HtmlNodeType.Text:
                    return new XText(HtmlEntity.DeEntitize(node.InnerText));
                case HtmlNodeType.Element:
                    if (node.Name == "script" || !IsXmlName(node.Name))
                    {
                        return null;
                    }

                    var element = new XElement(Xhtml + node.Name);
                    foreach (var attribute in node.Attributes)
                    {
                        if (IsXmlName(attribute.Name) && element.Attribute(attribute.Name) == null)
                        {
                            var value = HtmlEntity.DeEntitize(attribute.Value ?? string.Empty);
                            if (attribute.Name == "href" && ids.Contains(Path.GetFileNameWithoutExtension(value)) && !value.Contains(":"))
                            {
                                value = Constants.ApplicationSchemeQualifier + Path.GetFileNameWithoutExtension(value);
                            }

                            element.SetAttributeValue(attribute.Name, value);
                        }
                    }

                    element.Add(node.ChildNodes.Select(n => ToXml(n, ids)));
                    return element;
                default:
                    return null;
            }
        }

        private static bool IsXmlName(string name)
        {
            try
            {
                System.Xml.XmlConvert.VerifyNCName(name);
                return true;
            }
            catch (System.Xml.XmlException)
            {
                return false;
            }
        }
    }
}
