/*
 * Builds the HTML help page for one IviC branch under a COM driver by filling a branch page
 * template with values from the branch, its library and the driver. GetFileContent fills the
 * header and footer, then the prefix and branch tokens, then blocks listing sub-branches,
 * functions and attributes. Each block comes from a Block, list and row method chain and is left
 * out entirely when it has no rows.
 */
using System;
using System.Linq;
using System.Text;
using ZennoVex.Nimbus.IviC;

namespace ZennoVex.Nimbus.Help {
public class IviComDriverIviCBranchHtmlFileGenerator : IviComDriverHtmlFileGenerator {


public IviComDriverIviCBranchHtmlFileGenerator(IviComDriverHtmlTemplate template)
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

  // Each Replace swaps every occurrence of its token in the buffer.
  StringBuilder buf = new StringBuilder(Template.IviCBranchFileContent);

  ReplaceHeader(driver, buf, design);
  ReplaceFooter(driver, buf);
  
  // A prefix of "Ab" gives "AbLib", "AbLibTop", "Ab" (not lowered), "AB" and "ab"; the trailing $
  // keeps $PREFIX_LOWER_CASE$ from matching within $PREFIX_LOWER_CASE_ONLY$.
  buf.Replace("$PACKAGE_LINKS_ROOT$", branch.Library.Prefix + @"Lib");
  buf.Replace("$PACKAGE_LINKS_UP$", branch.Library.Prefix + @"LibTop");
  buf.Replace("$PREFIX_LOWER_CASE$", branch.Library.Prefix);
  buf.Replace("$PREFIX_UPPER_CASE$", branch.Library.Prefix.ToUpper());
  buf.Replace("$PREFIX_LOWER_CASE_ONLY$", branch.Library.Prefix.ToLower());

  buf.Replace("$INSTRUMENT_GROUP_NAME$", branch.DisplayName);
  buf.Replace("$INSTRUMENT_GROUP_PATH$", branch.Path);

  // Block text is inserted after the earlier tokens are gone, so only tokens replaced later, such
  // as $SPECIFIC_DRIVER_PREFIX$, are filled inside it.
  buf.Replace("$BRANCHES$", GetBranchesBlock(branch));
  buf.Replace("$FUNCTIONS$", GetFunctionsBlock(branch));
  buf.Replace("$ATTRIBUTES$", GetAttributesBlock(branch));

  buf.Replace("$SPECIFIC_DRIVER_PREFIX$", branch.Library.Prefix);
  // The link targets the library's functions-and-attributes page, using the page kind defined by
  // the COM driver library generator.
  buf.Replace("$SPECIFIC_DRIVER_FUNCTIONS_AND_ATTRIBUTES_HTML_FILE$",
    GetLink(branch.Library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes));

  return buf.ToString();
}


/// <summary>
/// No rows means an empty string, so the section heading is not emitted.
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
/// Every direct child branch gets a row, including branches with no functions or attributes,
/// ordered by DisplayName.
/// </summary>
private string GetBranches(IviCBranchNode branch) {
  StringBuilder buf = new StringBuilder();
  foreach (IviCBranchNode subbranch in
    branch.Branches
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
/// Orders by DisplayName first and skips excluded functions inside the loop, so the listed order
/// matches the sorted order.
/// </summary>
private string GetFunctions(IviCBranchNode branch) {
  StringBuilder buf = new StringBuilder();
  foreach (IviCFunction function in branch.Functions.OrderBy(f => f.DisplayName).ToArray()) {
    if (!function.Excluded) {
      buf.AppendLine(GetFunction(function));
    }
  }
  return buf.ToString();
}


private string GetFunction(IviCFunction function) {
  StringBuilder buf = new StringBuilder(Template.IviCBranchFunction);
  buf.Replace("$FUNCTION_NAME$", function.DisplayName);
  // Only the summary is converted with TextToHtmlAttribute; the name is inserted unchanged.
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
/// Attributes follow the same sort-then-skip-excluded rule as functions.
/// </summary>
private string GetAttributes(IviCBranchNode branch) {
  StringBuilder buf = new StringBuilder();
  foreach (IviCAttribute attribute in branch.Attributes.OrderBy(a => a.DisplayName).ToArray()) {
    if (!attribute.Excluded) {
      buf.AppendLine(GetAttribute(attribute));
    }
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


} // IviComDriverIviCBranchHtmlFileGenerator


} // ZennoVex.Nimbus.Help
