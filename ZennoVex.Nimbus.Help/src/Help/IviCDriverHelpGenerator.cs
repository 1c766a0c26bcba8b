/*
 * Builds the help for an IVI-C driver by plugging IVI-C specifics into the inherited
 * help-generation pipeline. The static entry point checks its arguments and runs the base Generate
 * with a fresh instance. The overrides supply names and the topic generator, write every HTML
 * page, and fill table-of-contents nodes by content key. The pages written and the pages the
 * contents link to use the same URL methods and the same exclusion and empty-branch filters, so
 * each contents entry points at a page that was written.
 */
using System;
using System.IO;
using System.Linq;
using ZennoVex.Nimbus.Help.ObjectModel;
using ZennoVex.Nimbus.IviC;
namespace ZennoVex.Nimbus.Help
{
   public class IviCDriverHelpGenerator : HelpGenerator
   {
      /// <summary>
      /// Only driver, template and outputFolderPath are checked, and an empty folder path also
      /// raises ArgumentNullException; the Help 3 arguments and formats pass through to Generate
      /// unchecked.
      /// </summary>
      public static void GenerateHelp(DriverBase driver, HtmlTemplate template, string outputFolderPath, string help3OutputFolder, string help3ContentFileBaseName, bool help3ContentWillBeSigned, HelpFormats formats)
      {
         if (null == driver)
            throw new ArgumentNullException("driver");

         if (null == template)
            throw new ArgumentNullException("template");

         if (string.IsNullOrEmpty(outputFolderPath))
            throw new ArgumentNullException("outputFolderPath");

         var generator = new IviCDriverHelpGenerator();

         generator.Generate(driver, template, outputFolderPath, help3OutputFolder, help3ContentFileBaseName, help3ContentWillBeSigned, formats);
      }

      protected override string GetDriverDisplayName(DriverBase driver)
      {
         // For a driver named Foo this yields "IVI-C Foo driver".
         return "IVI-C " + driver.Name + " driver";
      }

      protected override HelpTopicGenerator CreateHelpTopicGenerator(HtmlTemplate template)
      {
         // The template must be an IviCDriverHtmlTemplate or this cast throws; WriteHtmlTocCore
         // later casts the generator returned here back to IviCDriverHelpTopicGenerator.
         return new IviCDriverHelpTopicGenerator((IviCDriverHtmlTemplate)template);
      }

      protected override string GetHelpProjectName(DriverBase driver)
      {
         // The library prefix serves as the help project name.
         return driver.IviC.Library.Prefix;
      }

      protected override string GetHelpProjectDescription(DriverBase driver)
      {
         return driver.IviC.Description;
      }

      /// <summary>
      /// Each page is written to outputFolderPath and also registered in project.Topics with the
      /// same file name and content. The order is the three library overview pages, the errors and
      /// warnings page, then function, attribute and branch pages.
      /// </summary>
      protected override void WriteHtmlTocCore(DriverBase driver, string outputFolderPath, string htmlFolderName, string htmlFolderPath, HelpProject project, HelpTopicGenerator generator)
      {
         var currentGenerator = (IviCDriverHelpTopicGenerator)generator;

         // The three library pages differ only in PageKind, which picks both the URL and the
         // rendered content.
         var fileName = driver.IviC.Library.GetUrl(IviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes);
         var fileContent = currentGenerator.Library.GetFileContent(driver.IviC.Library, IviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes, driver);
         File.WriteAllText(Path.Combine(outputFolderPath, fileName), fileContent);
         project.Topics.Add(new HelpTopic(fileName, fileContent));

         fileName = driver.IviC.Library.GetUrl(IviCLibraryHtmlFileGenerator.PageKind.FunctionsOnly);
         fileContent = currentGenerator.Library.GetFileContent(driver.IviC.Library, IviCLibraryHtmlFileGenerator.PageKind.FunctionsOnly, driver);
         File.WriteAllText(Path.Combine(outputFolderPath, fileName), fileContent);
         project.Topics.Add(new HelpTopic(fileName, fileContent));

         fileName = driver.IviC.Library.GetUrl(IviCLibraryHtmlFileGenerator.PageKind.AttributesOnly);
         fileContent = currentGenerator.Library.GetFileContent(driver.IviC.Library, IviCLibraryHtmlFileGenerator.PageKind.AttributesOnly, driver);
         File.WriteAllText(Path.Combine(outputFolderPath, fileName), fileContent);
         project.Topics.Add(new HelpTopic(fileName, fileContent));

         // The parameterless library URL is the errors and warnings page, the same URL
         // AddErrorsWarnings gives its contents node.
         fileName = driver.IviC.Library.GetUrl();
         fileContent = currentGenerator.ErrorsWarnings.GetFileContent(driver.IviC.Library, driver);
         File.WriteAllText(Path.Combine(outputFolderPath, fileName), fileContent);
         project.Topics.Add(new HelpTopic(fileName, fileContent));

         // Excluded functions get no page, and every contents builder below skips them too.
         foreach (var current in driver.IviC.Library.GetAllFunctions().Where(x => false == x.Excluded))
         {
            fileName = current.GetUrl();
            fileContent = currentGenerator.Function.GetFileContent(current, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, fileName), fileContent);
            project.Topics.Add(new HelpTopic(fileName, fileContent));
         }

         foreach (var current in driver.IviC.Library.GetAllAttributes().Where(x => false == x.Excluded))
         {
            fileName = current.GetUrl();
            fileContent = currentGenerator.Attribute.GetFileContent(current, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, fileName), fileContent);
            project.Topics.Add(new HelpTopic(fileName, fileContent));
         }

         // Branches whose subtree holds no functions or attributes get no page; AddBranch drops
         // them with the same test.
         foreach (var current in driver.IviC.Library.GetAllBranches().Where(x => x.SubtreeContainsAnyFunctions(true) || x.SubtreeContainsAnyAttributes(true)))
         {
            fileName = current.GetUrl();
            fileContent = currentGenerator.Branch.GetFileContent(current, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, fileName), fileContent);
            project.Topics.Add(new HelpTopic(fileName, fileContent));
         }
      }

      protected override string GetRootNodeF1KeyWord(DriverBase driver)
      {
         return "IVI-C " + driver.IviC.Library.RootNode.DisplayName + " driver";
      }

      /// <summary>
      /// Matching is exact and case-sensitive. Any other key, including a different casing, throws,
      /// so a contents specification may use only these five names.
      /// </summary>
      protected override void AddContent(string content, DriverBase driver, HelpTableOfContentsNode tocNode)
      {
         switch (content)
         {
            case "FunctionsAndAttributes": this.AddFunctionsAndAttributes(driver.IviC.Library, tocNode);
               break;

            case "ErrorsWarnings": this.AddErrorsWarnings(driver.IviC.Library, tocNode);
               break;

            case "FunctionsOnly": this.AddFunctionsOnly(driver.IviC.Library, tocNode);
               break;

            case "AttributesOnly": this.AddAttributesOnly(driver.IviC.Library, tocNode);
               break;

            case "Hierarchical": this.AddHierarchical(driver.IviC.Library, tocNode);
               break;

            default:
               throw new InvalidOperationException("The content specification \"" + content + "\" is not supported on IVI-C driver help files.");
         }
      }

      /// <summary>
      /// The node given for the hierarchical view becomes the root branch's entry, and its children
      /// are built recursively below it.
      /// </summary>
      private void AddHierarchical(IviCLibrary library, HelpTableOfContentsNode tocNode)
      {
         tocNode.Url = library.RootNode.GetUrl();
         this.AddBranch(library.RootNode, tocNode);
      }

      private void AddBranch(IviCBranchNode branch, HelpTableOfContentsNode tocNode)
      {
         // Children are sorted by DisplayName at every level, so sibling order does not depend on
         // declaration order. Recursion goes as deep as the branches are nested.
         foreach (var current in branch.GetImmediateChildren().OrderBy(x => x.DisplayName))
         {
            // A child that is not a branch, function or attribute adds nothing to the contents.
            if (current is IviCBranchNode)
            {
               var currDriverBranch = (IviCBranchNode)current;

               // An empty branch is left out along with its whole subtree. Otherwise it gets a
               // "Name branch" node, and recursion continues beneath that new node.
               if (currDriverBranch.SubtreeContainsAnyAttributes(true) || currDriverBranch.SubtreeContainsAnyFunctions(true))
               {
                  var nodeDisplayText = string.Format("{0} branch", current.DisplayName);
                  var currNode = new HelpTableOfContentsNode(nodeDisplayText, ((IviCBranchNode)current).GetUrl(), tocNode);
                  tocNode.ChildNodes.Add(currNode);
                  this.AddBranch(currDriverBranch, currNode);
               }
            }
            else if (current is IviCFunction)
            {
               // Excluded functions are skipped, matching the pages WriteHtmlTocCore writes.
               if (false == ((IviCFunction)current).Excluded)
               {
                  var nodeDisplayText = string.Format("{0} function", current.DisplayName);
                  var currNode = new HelpTableOfContentsNode(nodeDisplayText, ((IviCFunction)current).GetUrl(), tocNode);
                  tocNode.ChildNodes.Add(currNode);
               }
            }
            else if (current is IviCAttribute)
            {
               if (false == ((IviCAttribute)current).Excluded)
               {
                  var nodeDisplayText = string.Format("{0} attribute", current.DisplayName);
                  var currNode = new HelpTableOfContentsNode(nodeDisplayText, ((IviCAttribute)current).GetUrl(), tocNode);
                  tocNode.ChildNodes.Add(currNode);
               }
            }
         }
      }

      /// <summary>
      /// This view and the errors view only set the node's URL and add no child nodes.
      /// </summary>
      private void AddFunctionsAndAttributes(IviCLibrary library, HelpTableOfContentsNode tocNode)
      {
         tocNode.Url = library.GetUrl(IviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes);
      }

      private void AddErrorsWarnings(IviCLibrary library, HelpTableOfContentsNode tocNode)
      {
         tocNode.Url = library.GetUrl();
      }

      private void AddFunctionsOnly(IviCLibrary library, HelpTableOfContentsNode tocNode)
      {
         tocNode.Url = library.GetUrl(IviCLibraryHtmlFileGenerator.PageKind.FunctionsOnly);

         // This is a flat list of every function regardless of branch. It is sorted by Name, but
         // labels use PrefixedName, for example "<prefix>_Init function". Sorting before filtering
         // gives the same order as filtering first.
         foreach (var current in library.GetAllFunctions().OrderBy(x => x.Name).Where(x => !x.Excluded))
         {
            var nodeDisplayText = current.PrefixedName + " function";
            var currNode = new HelpTableOfContentsNode(nodeDisplayText, current.GetUrl(), tocNode);
            tocNode.ChildNodes.Add(currNode);
         }
      }

      private void AddAttributesOnly(IviCLibrary library, HelpTableOfContentsNode tocNode)
      {
         tocNode.Url = library.GetUrl(IviCLibraryHtmlFileGenerator.PageKind.AttributesOnly);

         // Attributes follow the same pattern: a flat list sorted by Name, labeled by
         // PrefixedName, with excluded ones left out.
         foreach (var current in library.GetAllAttributes().OrderBy(x => x.Name).Where(x => !x.Excluded))
         {
            var nodeDisplayText = current.PrefixedName + " attribute";
            var currNode = new HelpTableOfContentsNode(nodeDisplayText, current.GetUrl(), tocNode);
            tocNode.ChildNodes.Add(currNode);
         }
      }
   }
}
