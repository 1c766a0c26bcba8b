/*
 * Builds the HTML help page for one branch of an IviC library tree by copying a branch page
 * template and replacing its $NAME$ tokens with values from the branch, its library and the
 * driver. GetFileContent fills the header and footer, then the prefix and branch tokens, then
 * three list blocks for sub-branches, functions and attributes. Each block is built by a Block,
 * list and row method chain, and an empty list leaves its whole section off the page.
 */
using System;
using System.Linq;
using System.Text;
using ZennoVex.Nimbus.IviC;

namespace ZennoVex.Nimbus.Help {
public class IviCBranchHtmlFileGenerator : IviCDriverHtmlFileGenerator {


public IviCBranchHtmlFileGenerator(IviCDriverHtmlTemplate template)
  : base(template) {
}


/// <summary>
/// Passes false for design.
/// </summary>
public string GetFileContent(IviCBranchNode branch, DriverBase driver) {
  return GetFileContent(branch, driver, false);
}


public string GetFileContent(IviCBranchNode branch, DriverBase driver, bool design) {
  if (branch == null) {
    throw new ArgumentNullException("branch");
  }
  if (driver == null) {
    throw new ArgumentNullException("driver");
  }

  // StringBuilder.Replace swaps every occurrence, so a token used several times in the template is
  // filled everywhere.
  StringBuilder buf = new StringBuilder(Template.IviCBranchFileContent);

  ReplaceHeader(driver, buf, design);
  ReplaceFooter(driver, buf);
  
  // With a prefix of "Ab" these give "AbLib", "AbLibTop", "Ab" (left as is despite the token
  // name), "AB" and "ab"; the closing $ stops $PREFIX_LOWER_CASE$ from matching inside
  // $PREFIX_LOWER_CASE_ONLY$.
  buf.Replace("$PACKAGE_LINKS_ROOT$", branch.Library.Prefix + @"Lib");
  buf.Replace("$PACKAGE_LINKS_UP$", branch.Library.Prefix + @"LibTop");
  buf.Replace("$PREFIX_LOWER_CASE$", branch.Library.Prefix);
  buf.Replace("$PREFIX_UPPER_CASE$", branch.Library.Prefix.ToUpper());
  buf.Replace("$PREFIX_LOWER_CASE_ONLY$", branch.Library.Prefix.ToLower());

  buf.Replace("$INSTRUMENT_GROUP_NAME$", branch.DisplayName);
  buf.Replace("$INSTRUMENT_GROUP_PATH$", branch.Path);

  // Blocks go in after the scalar tokens, so tokens already handled above stay literal inside
  // block text, while $SPECIFIC_DRIVER_PREFIX$ and the link token below are still filled inside
  // the blocks.
  buf.Replace("$BRANCHES$", GetBranchesBlock(branch));
  buf.Replace("$FUNCTIONS$", GetFunctionsBlock(branch));
  buf.Replace("$ATTRIBUTES$", GetAttributesBlock(branch));

  buf.Replace("$SPECIFIC_DRIVER_PREFIX$", branch.Library.Prefix);
  buf.Replace("$SPECIFIC_DRIVER_FUNCTIONS_AND_ATTRIBUTES_HTML_FILE$",
    GetLink(branch.Library, IviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes));

  return buf.ToString();
}


/// <summary>
/// An empty row list returns an empty string, dropping the section template and its heading;
/// otherwise the rows fill $BRANCHES$ inside it.
/// </summary>
private string GetBranchesBlock(IviCBranchNode branch) {
  StringBuilder buf = new StringBuilder();
  string branches = GetBranches(branch);
  if (branches.Length > 0) {
    buf.Append(Template.IviCBranchBranches);
    buf.Replace("$BRANCHES$", branches);
  }
  return buf.ToString();
}


/// <summary>
/// Lists only child branches whose subtree holds at least one function or attribute, sorted by
/// DisplayName, one row per line.
/// </summary>
private string GetBranches(IviCBranchNode branch) {
  StringBuilder buf = new StringBuilder();
  foreach (IviCBranchNode subbranch in branch.Branches
    .Where(b => b.SubtreeContainsAnyFunctions(true) || b.SubtreeContainsAnyAttributes(true))
    .OrderBy(b => b.DisplayName).ToArray()) {
    buf.AppendLine(GetBranch(subbranch));
  }
  return buf.ToString();
}


private string GetBranch(IviCBranchNode branch) {
  StringBuilder buf = new StringBuilder(Template.IviCBranchBranch);
  buf.Replace("$BRANCH_NAME$", branch.DisplayName);
  buf.Replace("$BRANCH_FIGURE_AND_ATTRIBUTES_LINK$", GetLink(branch));
  return buf.ToString();
}


private string GetFunctionsBlock(IviCBranchNode branch) {
  StringBuilder buf = new StringBuilder();
  string functions = GetFunctions(branch);
  if (functions.Length > 0) {
    buf.Append(Template.IviCBranchFunctions);
    buf.Replace("$FUNCTIONS$", functions);
  }
  return buf.ToString();
}


/// <summary>
/// Sorts by DisplayName, then drops excluded functions; filtering after sorting keeps the same
/// order as filtering first.
/// </summary>
private string GetFunctions(IviCBranchNode branch) {
  StringBuilder buf = new StringBuilder();
  foreach (IviCFunction function in
    branch.Functions.OrderBy(f => f.DisplayName).ToArray().Where(f => !f.Excluded)) {
    buf.AppendLine(GetFunction(function));
  }
  return buf.ToString();
}


private string GetFunction(IviCFunction function) {
  StringBuilder buf = new StringBuilder(Template.IviCBranchFunction);
  buf.Replace("$FUNCTION_NAME$", function.DisplayName);
  // The summary passes through TextToHtmlAttribute before insertion, while the display name goes
  // in unchanged.
  buf.Replace("$FUNCTION_SUMMARY$", EvneVex.Utility.StringUtility.TextToHtmlAttribute(function.HelpSummary));
  buf.Replace("$FUNCTION_FIGURE_AND_PARAMETERS_LINK$", GetLink(function));
  return buf.ToString();
}


private string GetAttributesBlock(IviCBranchNode branch) {
  StringBuilder buf = new StringBuilder();
  string attributes = GetAttributes(branch);
  if (attributes.Length > 0) {
    buf.Append(Template.IviCBranchAttributes);
    buf.Replace("$ATTRIBUTES$", attributes);
  }
  return buf.ToString();
}


/// <summary>
/// Applies the same sort and exclusion rule as GetFunctions to attributes.
/// </summary>
private string GetAttributes(IviCBranchNode branch) {
  StringBuilder buf = new StringBuilder();
  foreach (IviCAttribute attribute in
    branch.Attributes.OrderBy(a => a.DisplayName).ToArray().Where(a => !a.Excluded)) {
    buf.AppendLine(GetAttribute(attribute));
  }
  return buf.ToString();
}


private string GetAttribute(IviCAttribute attribute) {
  StringBuilder buf = new StringBuilder(Template.IviCBranchAttribute);
  buf.Replace("$ATTRIBUTE_NAME$", attribute.DisplayName);
  buf.Replace("$ATTRIBUTE_SUMMARY$", EvneVex.Utility.StringUtility.TextToHtmlAttribute(attribute.HelpSummary));
  buf.Replace("$ATTRIBUTE_FIGURE_AND_PARAMETERS_LINK$", GetLink(attribute));
  return buf.ToString();
}


} // IviCBranchHtmlFileGenerator


} // ZennoVex.Nimbus.Help
