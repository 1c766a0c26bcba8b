using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ZennoVex.Nimbus.Help.ObjectModel;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Writes the Help 2 project of a help project: the collection file (.HxC) that CompileHelp2x
    /// hands to the Help 2 compiler, the include file list (.HxF), the table of contents (.HxT) and
    /// the keyword index (_K.HxK). The topics themselves are the HTML files already written.
    /// </summary>
    public static class Help20Generator
    {
        public static void WriteAllFiles(HelpProject project, string displayName, string outputFolder)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (outputFolder == null)
            {
                throw new ArgumentNullException("outputFolder");
            }

            var name = project.Name;

            var collection = new XDocument(
                new XDocumentType("HelpCollection", null, "MS-Help://Hx/Resources/HelpCollection.dtd", null),
                new XElement("HelpCollection",
                    new XAttribute("DTDVersion", "1.0"),
                    new XAttribute("FileVersion", "1.0.0.0"),
                    new XAttribute("LangId", "1033"),
                    new XAttribute("Title", displayName ?? name),
                    new XAttribute("Copyright", project.Copyright),
                    new XElement("CompilerOptions",
                        new XAttribute("CreateFullTextIndex", "Yes"),
                        new XAttribute("CompileResult", "Hxs"),
                        new XElement("IncludeFile", new XAttribute("File", name + ".HxF"))),
                    new XElement("TOCDef", new XAttribute("File", name + ".HxT")),
                    new XElement("KeywordIndexDef", new XAttribute("File", name + "_K.HxK")),
                    new XElement("ItemMoniker", new XAttribute("Name", "!DefaultToc"), new XAttribute("ProgId", "HxDs.HxHierarchy"), new XAttribute("InitData", string.Empty)),
                    new XElement("ItemMoniker", new XAttribute("Name", "!DefaultFullTextSearch"), new XAttribute("ProgId", "HxDs.HxFullTextSearch"), new XAttribute("InitData", string.Empty)),
                    new XElement("ItemMoniker", new XAttribute("Name", "!DefaultKeywordIndex"), new XAttribute("ProgId", "HxDs.HxIndex"), new XAttribute("InitData", "K"))));

            var includeFiles = new XDocument(
                new XDocumentType("HelpFileList", null, "MS-Help://Hx/Resources/HelpFileList.dtd", null),
                new XElement("HelpFileList",
                    new XAttribute("DTDVersion", "1.0"),
                    project.Topics.Select(t => (HelpItem)t).Concat(project.Binaries)
                        .Select(i => new XElement("File", new XAttribute("Url", ToHelp2Path(i.NodePath))))));

            var toc = new XDocument(
                new XDocumentType("HelpTOC", null, "MS-Help://Hx/Resources/HelpTOC.dtd", null),
                new XElement("HelpTOC",
                    new XAttribute("DTDVersion", "1.0"),
                    new XAttribute("LangId", "1033"),
                    new XAttribute("FileVersion", "1.0.0.0"),
                    GetTocNodes(project.TableOfContents.ChildNodes)));

            var index = new XDocument(
                new XDocumentType("HelpIndex", null, "MS-Help://Hx/Resources/HelpIndex.dtd", null),
                new XElement("HelpIndex",
                    new XAttribute("DTDVersion", "1.0"),
                    new XAttribute("Name", "K"),
                    project.Index.GetNodeNames().Select(keyword =>
                        new XElement("Keyword",
                            new XAttribute("Term", keyword),
                            project.Index.GetTopics(keyword).Select(t => new XElement("Jump", new XAttribute("Url", ToHelp2Path(t.NodePath))))))));

            collection.Save(Path.Combine(outputFolder, name + ".HxC"));
            includeFiles.Save(Path.Combine(outputFolder, name + ".HxF"));
            toc.Save(Path.Combine(outputFolder, name + ".HxT"));
            index.Save(Path.Combine(outputFolder, name + "_K.HxK"));
        }

        private static IEnumerable<XElement> GetTocNodes(IEnumerable<HelpTableOfContentsNode> nodes)
        {
            // Nodes without a page get no Url attribute; the Help 2 compiler shows them as folders.
            return nodes.Select(node =>
                new XElement("HelpTOCNode",
                    new XAttribute("Title", node.Title ?? string.Empty),
                    string.IsNullOrEmpty(node.Url) ? null : new XAttribute("Url", ToHelp2Path(node.Url)),
                    GetTocNodes(node.ChildNodes)));
        }

        private static string ToHelp2Path(string nodePath)
        {
            return nodePath.Replace(Path.DirectorySeparatorChar, '\\').TrimStart('\\', '/');
        }
    }
}
