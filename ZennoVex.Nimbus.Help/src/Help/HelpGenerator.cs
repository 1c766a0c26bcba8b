/*
 * Builds a help project for a driver from an HTML template's XML manifest and writes it out in the
 * requested help formats. Generate creates the output folder, then GenerateHelpTopics copies
 * manifest binaries, renders manifest topic files into the HTML folder, and walks the manifest
 * table of contents, writing each node's page and building the project's contents tree. Manifest
 * entries are filtered through EvaluateExpression against the driver's defined symbols. Subclasses
 * supply the names, the topic generator, content handling and the format-specific contents writer,
 * and the finished project is handed to each requested format writer.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Xml;
using ZennoVex.Nimbus.Help.ObjectModel;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.Help
{
    public abstract class HelpGenerator
    {
        protected abstract String GetHelpProjectName ( DriverBase driver );
        protected abstract String GetHelpProjectDescription ( DriverBase driver );
        protected abstract HelpTopicGenerator CreateHelpTopicGenerator ( HtmlTemplate template );
        protected abstract void AddContent ( String content, DriverBase driver, HelpTableOfContentsNode tocNode );
        protected abstract void WriteHtmlTocCore ( DriverBase driver, String outputFolderPath, String htmlFolderName, String htmlFolderPath, HelpProject project, HelpTopicGenerator generator );
        protected abstract String GetRootNodeF1KeyWord ( DriverBase driver );
        protected abstract String GetDriverDisplayName ( DriverBase driver );

        /// <summary>
        /// Topics are generated once, and each requested format is written from that same project
        /// in Help1, Help2, Help3 order.
        /// </summary>
        protected void Generate ( DriverBase driver, HtmlTemplate template, String outputFolderPath, String help3OutputFolder, String help3ContentFileBaseName, Boolean help3ContentWillBeSigned, HelpFormats formats )
        {
            FolderUtility.EnsureExists ( outputFolderPath );

            var project = GenerateHelpTopics ( driver, template, outputFolderPath );
            if ( ShouldGenerateFormat ( formats, HelpFormats.Help1 ) )
                Help1xGenerator.WriteAllFiles ( project, outputFolderPath );

            if ( ShouldGenerateFormat ( formats, HelpFormats.Help2 ) )
                Help20Generator.WriteAllFiles ( project, GetDriverDisplayName ( driver ), outputFolderPath );

            if ( ShouldGenerateFormat ( formats, HelpFormats.Help3 ) )
                Help30Generator.WriteAllFiles ( project, outputFolderPath, help3OutputFolder, help3ContentFileBaseName, help3ContentWillBeSigned );
        }

        /// <summary>
        /// True only when every bit of testFormat is set in formats: with formats Help1|Help3,
        /// testing Help2 gives false and Help3 gives true. A testFormat of zero always yields true.
        /// </summary>
        protected Boolean ShouldGenerateFormat ( HelpFormats formats, HelpFormats testFormat )
        {
            return ( formats & testFormat ) == testFormat;
        }

        protected virtual HelpProject GenerateHelpTopics ( DriverBase driver, HtmlTemplate template, String outputFolderPath )
        {
            var htmlFolderName = Constants.Images;
            // The HTML folder is placed \Html in the stated output folder
            var htmlFolderPath = Path.Combine ( outputFolderPath, htmlFolderName );
            FolderUtility.EnsureExists ( htmlFolderPath );
            // Create project
            var topDescription = GetHelpProjectDescription ( driver );
            var topCopyright = driver.Copyright;
            var topTitle = String.Format ( Constants.TopicFileTitle, driver.Vendor, GetDriverDisplayName ( driver ) );
            var topProduct = driver.Vendor;
            var topVendor = GetDriverDisplayName ( driver );
            var project = new HelpProject ( GetHelpProjectName ( driver ) ) { Copyright = topCopyright, Description = topDescription, Title = topTitle, Vendor = topProduct, Product = topVendor };
            var generator = CreateHelpTopicGenerator ( template );

            // Generate helper topics
            WriteBinaries ( driver, outputFolderPath, project, template );
            // Topic-list files are recorded before the contents tree is walked, so FindTopic in
            // AddNodeAndChildren can already see them.
            AddHelpTopics ( driver, htmlFolderName, htmlFolderPath, project, generator );

            WriteHtmlToc ( driver, outputFolderPath, htmlFolderName, htmlFolderPath, project, generator );

            // The index is filled after the contents walk, so it covers topics from both the topic
            // list and the contents nodes.
            foreach ( var topic in project.Topics )
                project.Index
                    .Add ( topic );

            // Called last, once every topic and contents node has been added.
            project.FinalizeTableOfContents ();

            return project;
        }

        /// <summary>
        /// Copies each binary entry whose condition holds into its output subfolder under
        /// outputFolderPath, reading the bytes from the template; entries without a file name are
        /// skipped. A null project only writes the files. Otherwise each file is recorded by its
        /// path relative to the output folder, so subfolder "img" with file "a.png" becomes
        /// Path.Combine("img", "a.png").
        /// </summary>
        public static void WriteBinaries ( DriverBase driver, String outputFolderPath, HelpProject project, HtmlTemplate template )
        {
            FolderUtility.EnsureExists ( outputFolderPath );

            foreach ( XmlElement file in template.ManifestDocument.SelectNodes ( Constants.BinaryDocumentXPath, template.ManifestNamespaceManager ) ) {
                var binaryFileName = file.GetAttribute ( Constants.FileAttribute );
                var conditionExpression = file.GetAttribute ( Constants.ConditionAttribute );
                var outputSubFolder = file.GetAttribute ( Constants.OutputSubFolderAttribute );

                if ( !String.IsNullOrEmpty ( binaryFileName ) && EvaluateExpression ( driver, conditionExpression ) ) {
                    var outputFilePath = Path.Combine ( outputFolderPath, outputSubFolder );
                    FolderUtility.EnsureExists ( outputFilePath );
                    File.WriteAllBytes ( Path.Combine ( outputFilePath, binaryFileName ), template.GetBinaryFileContent ( binaryFileName ) );

                    if ( project != null )
                        project.Binaries.Add ( new HelpItem ( Path.Combine ( outputSubFolder, binaryFileName ) ) );
                }
            }
        }

        /// <summary>
        /// Renders each topic entry whose condition holds through the generator, writes it into the
        /// HTML folder, and records it under the HTML folder name joined with the file name.
        /// </summary>
        static void AddHelpTopics ( DriverBase driver, String htmlFolderName, String htmlFolderPath, HelpProject project, HelpTopicGenerator generator )
        {
            foreach ( XmlElement topicFile in generator.Template.ManifestDocument.SelectNodes ( Constants.TopicDocumentXPath, generator.Template.ManifestNamespaceManager ) ) {
                var fileName = topicFile.GetAttribute ( Constants.FileAttribute );
                var conditionExpression = topicFile.GetAttribute ( Constants.ConditionAttribute );

                if ( !String.IsNullOrEmpty ( fileName ) && EvaluateExpression ( driver, conditionExpression ) ) {
                    var fileContent = generator.GetHtmlFileContent ( fileName, driver );
                    File.WriteAllText ( Path.Combine ( htmlFolderPath, fileName ), fileContent );
                    project.Topics.Add ( new HelpTopic ( Path.Combine ( htmlFolderName, fileName ), fileContent ) );
                }
            }
        }

        /// <summary>
        /// The tree is built only when the manifest has a contents element. The root topic is
        /// composed after the tree because it links to the finished top-level nodes.
        /// WriteHtmlTocCore runs even when there is no contents element.
        /// </summary>
        protected virtual void WriteHtmlToc ( DriverBase driver, String outputFolderPath, String htmlFolderName, String htmlFolderPath, HelpProject project, HelpTopicGenerator generator )
        {
            var tocNode = generator.Template.ManifestDocument.SelectSingleNode ( Constants.TocDocumentXPath, generator.Template.ManifestNamespaceManager );

            if ( tocNode != null ) {
                AddNodeAndChildren ( null, driver, generator, tocNode, project.TableOfContents.ChildNodes, project, htmlFolderName, htmlFolderPath );
                AddTocRootTopic ( tocNode, driver, project, generator );
            }

            WriteHtmlTocCore ( driver, outputFolderPath, htmlFolderName, htmlFolderPath, project, generator );
        }

        /// <summary>
        /// Converts manifest contents elements into contents nodes depth first. A node whose
        /// condition fails is dropped together with its whole subtree, because the recursion
        /// happens only inside the condition.
        /// </summary>
        void AddNodeAndChildren ( HelpTableOfContentsNode parent, DriverBase driver, HelpTopicGenerator generator, XmlNode manifestParentNode, Collection<HelpTableOfContentsNode> projectTocChildCollection, HelpProject project, String htmlFolderName, String htmlFolderPath )
        {
            foreach ( XmlElement manifestNode in manifestParentNode.SelectNodes ( Constants.TocChildNodes, generator.Template.ManifestNamespaceManager ) ) {
                var conditionExpression = manifestNode.GetAttribute ( Constants.ConditionAttribute );
                var url = manifestNode.GetAttribute ( Constants.UrlAttribute );
                var title = manifestNode.GetAttribute ( Constants.TitleAttribute );
                var content = manifestNode.GetAttribute ( Constants.ContentAttribute );
                var cleanUrl = manifestNode.GetAttribute ( Constants.CleanUrlAttribute );

                if ( EvaluateExpression ( driver, conditionExpression ) ) {
                    var tocNode = new HelpTableOfContentsNode ( parent );

                    // A node needs a URL, content, or both; having neither is an error.
                    if ( String.IsNullOrEmpty ( url ) && String.IsNullOrEmpty ( content ) )
                        throw new InvalidOperationException ( String.Format ( Constants.ExceptionNoUrlOrContent, content ) );

                    if ( !String.IsNullOrEmpty ( url ) ) {
                        var cleanedUrl = url;
                        // When cleanUrl is given, it names the written file and the recorded
                        // topic, while url still selects the template resource to render.
                        if ( !String.IsNullOrEmpty ( cleanUrl ) )
                            cleanedUrl = cleanUrl;

                        var fileName = Path.Combine ( htmlFolderName, cleanedUrl );
                        // Each cleaned URL may be written only once across the project; a second
                        // occurrence throws instead of overwriting the earlier file.
                        if ( project.FindTopic ( fileName ) == null ) {
                            var fileContent = generator.GetHtmlFileContent ( url, driver );
                            File.WriteAllText ( Path.Combine ( htmlFolderPath, cleanedUrl ), fileContent );
                            project.Topics.Add ( new HelpTopic ( fileName, fileContent ) );
                        } else
                            throw new InvalidOperationException ( String.Format ( Constants.ExceptionDuplicateUrl, cleanedUrl ) );

                        tocNode.Url = fileName;
                    }

                    // An explicit title wins; otherwise the title is taken from the TocTitle of
                    // the topic recorded for the node's URL, if one is found.
                    if ( !String.IsNullOrEmpty ( title ) )
                        tocNode.Title = title;
                    else {
                        var topic = project.FindTopic ( tocNode.Url );
                        if ( topic != null )
                            tocNode.Title = topic.TocTitle;
                    }

                    // Placeholders are substituted after the title is chosen, so explicit and
                    // topic-derived titles are both affected. The library prefix is replaced only
                    // when driver.IviC is set.
                    tocNode.Title = tocNode.Title.Replace ( Constants.DriverVariableToReplace, driver.Name );
                    if ( driver.IviC != null )
                        tocNode.Title = tocNode.Title.Replace ( Constants.LibraryPrefixVariableToReplace, driver.IviC.Library.Prefix );

                    if ( !String.IsNullOrEmpty ( content ) )
                        AddContent ( content, driver, tocNode );

                    // The node is attached to its parent's collection before its children are
                    // processed, so siblings keep manifest order.
                    projectTocChildCollection.Add ( tocNode );
                    AddNodeAndChildren ( tocNode, driver, generator, manifestNode, tocNode.ChildNodes, project, htmlFolderName, htmlFolderPath );
                }
            }
        }

        /// <summary>
        /// Composes the contents root page from the resource named by the contents element's
        /// content attribute; a missing or empty attribute leaves the project without root content.
        /// The link placeholder is replaced with one link per top-level node, in tree order, and
        /// the root placeholder with the subclass's F1 keyword.
        /// </summary>
        void AddTocRootTopic ( XmlNode node, DriverBase driver, HelpProject project, HelpTopicGenerator generator )
        {
            var tocRootAttribute = node.Attributes[Constants.ContentAttribute];
            if ( tocRootAttribute == null )
                return;
            var tocRootContentResourceName = tocRootAttribute.Value;
            if ( String.IsNullOrEmpty ( tocRootContentResourceName ) )
                return;

            var topicTemplate = new StringBuilder ( generator.GetTocRootFileContent ( tocRootContentResourceName, driver ) );
            var topLevelLinks = new StringBuilder ();

            foreach ( var topLevelTocNode in project.TableOfContents.ChildNodes )
                topLevelLinks.Append ( HelpTopicGenerator.GetTopicLink ( topLevelTocNode.Title, topLevelTocNode.Url ) );

            topicTemplate.Replace ( Constants.TocLocalLinkVariableToReplace, topLevelLinks.ToString () );
            topicTemplate.Replace ( Constants.RootNodeVariableToReplace, GetRootNodeF1KeyWord ( driver ) );
            project.TocRootContent = topicTemplate.ToString ();
            project.TocRootNodeId = generator.TocRootNodeId;
        }

        /// <summary>
        /// Every manifest filter above calls this method, so all entries are judged against the
        /// same symbols from driver.GetDefinedSymbols.
        /// </summary>
        protected static Boolean EvaluateExpression ( DriverBase driver, String expression )
        {
            return ExpressionEvaluator.Evaluate ( expression, driver.GetDefinedSymbols () );
        }
    }
}
