/*
 * Builds HTML fragments for help pages about driver methods and properties by copying template
 * strings from Template and replacing their %%key.nimbus.*%% placeholders. Parameter lists for
 * Visual Basic and C# syntax are assembled one parameter at a time, with each parameter's type
 * rendered as plain or linked text plus an optional array marker. Parameter description blocks
 * combine an HTML-encoded summary, design-mode defaults and repeated-capability constraints.
 * Instrument command text is rewritten by replacing parameter and repeated-capability tags with
 * underlined names or with the SCPI strings valid for a given model. Supported-model lists
 * collapse to "none" or "all" text where possible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvneVex.Utility;
using ZennoVex.Nimbus.IviNet;
using System.Collections;
using HtmlAgilityPack;
using ZennoVex.Nimbus.VisaNet;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Declares no fields of its own; every method reads templates through the inherited Template,
    /// so its output depends entirely on the template passed to the constructor.
    /// </summary>
    public class IviNetMethodAndPropertyHtmlFileGenerator : IviNetDriverHtmlFileGenerator
    {
        public IviNetMethodAndPropertyHtmlFileGenerator(IviNetDriverHtmlTemplate template)
            : base(template)
        {
        }

        #region Syntax building functions

        protected string GetSyntaxVisualBasicParameters(IviNetMethodAndPropertyBase methOrProp)
        {
            return GetSyntaxVisualBasicParameters(methOrProp.Parameters);
        }

        /// <summary>
        /// Every parameter except the last is rendered with the Entry template and the last with
        /// the EntryLast template, so separators between parameters come from the template text.
        /// For example, parameters a, b, c give Entry(a) + Entry(b) + EntryLast(c), and a single
        /// parameter uses only EntryLast.
        /// </summary>
        protected string GetSyntaxVisualBasicParameters(NamedItemCollection<IviNetParameter> parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");

            // An empty collection never enters the loop and yields an empty string.
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < parameters.Count; i++)
            {
                if (i < parameters.Count - 1)
                    result.Append(GetSyntaxVisualBasicParameter(parameters[i]));
                else
                    result.Append(GetSyntaxVisualBasicParameterLast(parameters[i]));
            }

            return result.ToString();
        }

        /// <summary>
        /// Fills the name, type and direction placeholders for a non-final parameter. The array
        /// flag is taken from the parameter's own type, not from a caller.
        /// </summary>
        private string GetSyntaxVisualBasicParameter(IviNetParameter param)
        {
            StringBuilder sb = new StringBuilder(Template.IviNetMethodAndPropertySyntaxVisualBasicParameterEntry);

            sb.Replace("%%key.nimbus.Name%%", param.Name);
            sb.Replace("%%key.nimbus.Type%%", GetSyntaxVisualBasicType(param.Type, param.Type.IsArray));
            sb.Replace("%%key.nimbus.ParameterAttributes%%", GetSyntaxParameterDirection(param.Direction));

            return sb.ToString();
        }

        /// <summary>
        /// Identical to GetSyntaxVisualBasicParameter except for the template, so any change to one
        /// should be mirrored in the other.
        /// </summary>
        private string GetSyntaxVisualBasicParameterLast(IviNetParameter param)
        {
            StringBuilder sb = new StringBuilder(Template.IviNetMethodAndPropertySyntaxVisualBasicParameterEntryLast);

            sb.Replace("%%key.nimbus.Name%%", param.Name);
            sb.Replace("%%key.nimbus.Type%%", GetSyntaxVisualBasicType(param.Type, param.Type.IsArray));
            sb.Replace("%%key.nimbus.ParameterAttributes%%", GetSyntaxParameterDirection(param.Direction));

            return sb.ToString();
        }

        /// <summary>
        /// Maps a direction to its Visual Basic modifier text; a value matching none of the three
        /// cases produces an empty string, which removes the placeholder.
        /// </summary>
        private string GetSyntaxParameterDirection(ParameterDirection direction)
        {
            string result = string.Empty;

            switch (direction)
            {
                case ParameterDirection.In:
                    result = Template.IviNetMethodAndPropertySyntaxVisualBasicParameterDirectionIn;
                    break;
                case ParameterDirection.InOut:
                    result = Template.IviNetMethodAndPropertySyntaxVisualBasicParameterDirectionInOut;
                    break;
                case ParameterDirection.Out:
                    result = Template.IviNetMethodAndPropertySyntaxVisualBasicParameterDirectionOut;
                    break;
            }
            
            return result;
        }

        /// <summary>
        /// Chooses the linked template when ShouldLinkType allows it and fills its link first, then
        /// fills the name and array placeholders in whichever template was chosen. The name comes
        /// from the Visual Basic naming rules in LanguageNames.
        /// </summary>
        protected string GetSyntaxVisualBasicType(IviNetType type, bool isArray)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            StringBuilder sb = new StringBuilder();

            if (ShouldLinkType(type))
            {
                sb.Append(Template.IviNetMethodAndPropertySyntaxVisualBasicTypeLinked);
                sb.Replace("%%key.nimbus.Link%%", GetLink(type));
            }
            else
            {
                sb.Append(Template.IviNetMethodAndPropertySyntaxVisualBasicType);
            }

            sb.Replace("%%key.nimbus.Name%%", LanguageNames.GetVisualBasic().GetName(type));
            sb.Replace("%%key.nimbus.Array%%", GetSyntaxVisualBasicArray(isArray));

            return sb.ToString();
        }

        /// <summary>
        /// Returning an empty string for non-arrays means the array placeholder is simply erased
        /// from the type text.
        /// </summary>
        private string GetSyntaxVisualBasicArray(bool isArray)
        {
            if (!isArray)
                return string.Empty;
            return Template.IviNetMethodAndPropertySyntaxVisualBasicTypeArray;
        }

        /// <summary>
        /// C# counterpart of GetSyntaxVisualBasicParameters, forwarding the member's parameter
        /// collection.
        /// </summary>
        protected string GetSyntaxCSharpParameters(IviNetMethodAndPropertyBase methOrProp)
        {
            return GetSyntaxCSharpParameters(methOrProp.Parameters);
        }

        /// <summary>
        /// Same last-entry rule as the Visual Basic version: EntryLast is used only for the final
        /// parameter, and an empty collection yields an empty string.
        /// </summary>
        protected string GetSyntaxCSharpParameters(NamedItemCollection<IviNetParameter> parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");

            StringBuilder result = new StringBuilder();
            for (int i = 0; i < parameters.Count; i++)
            {
                if (i < parameters.Count - 1)
                    result.Append(GetSyntaxCSharpParameter(parameters[i]));
                else
                    result.Append(GetSyntaxCSharpParameterLast(parameters[i]));
            }

            return result.ToString();
        }

        /// <summary>
        /// Unlike the Visual Basic helpers, the C# entry builders are protected and reject a null
        /// parameter themselves.
        /// </summary>
        protected string GetSyntaxCSharpParameter(IviNetParameter param)
        {
            if (param == null)
                throw new ArgumentNullException("param");

            StringBuilder sb = new StringBuilder(Template.IviNetMethodAndPropertySyntaxCSharpParameterEntry);

            sb.Replace("%%key.nimbus.Name%%", param.Name);
            sb.Replace("%%key.nimbus.Type%%", GetSyntaxCSharpType(param.Type, param.Type.IsArray));
            sb.Replace("%%key.nimbus.ParameterAttributes%%", GetSyntaxCSharpParameterDirection(param.Direction));

            return sb.ToString();
        }

        protected string GetSyntaxCSharpParameterLast(IviNetParameter param)
        {
            if (param == null)
                throw new ArgumentNullException("param");

            StringBuilder sb = new StringBuilder(Template.IviNetMethodAndPropertySyntaxCSharpParameterEntryLast);

            sb.Replace("%%key.nimbus.Name%%", param.Name);
            sb.Replace("%%key.nimbus.Type%%", GetSyntaxCSharpType(param.Type, param.Type.IsArray));
            sb.Replace("%%key.nimbus.ParameterAttributes%%", GetSyntaxCSharpParameterDirection(param.Direction));

            return sb.ToString();
        }

        /// <summary>
        /// Renders a pseudo-parameter named "value" whose type, array flag and direction are
        /// supplied by the caller rather than read from an IviNetParameter. It always uses the
        /// EntryLast template, so it is expected to be the final item in a list.
        /// </summary>
        protected string GetSyntaxCSharpParameterPropertyVal(IviNetType type, bool isArray, ParameterDirection direction)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            StringBuilder sb = new StringBuilder(Template.IviNetMethodAndPropertySyntaxCSharpParameterEntryLast);

            sb.Replace("%%key.nimbus.Name%%", "value");
            sb.Replace("%%key.nimbus.Type%%", GetSyntaxCSharpType(type, isArray));
            sb.Replace("%%key.nimbus.ParameterAttributes%%", GetSyntaxCSharpParameterDirection(direction));

            return sb.ToString();
        }

        /// <summary>
        /// Maps a direction to C# modifier text; an unmatched value yields an empty string.
        /// </summary>
        private string GetSyntaxCSharpParameterDirection(ParameterDirection direction)
        {
            string result = string.Empty;

            switch (direction)
            {
                case ParameterDirection.In:
                    result = Template.IviNetMethodAndPropertySyntaxCSharpParameterDirectionIn;
                    break;
                case ParameterDirection.InOut:
                    result = Template.IviNetMethodAndPropertySyntaxCSharpParameterDirectionInOut;
                    break;
                case ParameterDirection.Out:
                    result = Template.IviNetMethodAndPropertySyntaxCSharpParameterDirectionOut;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Same structure as GetSyntaxVisualBasicType, except that the type name comes from the C#
        /// naming rules and the C# templates are used.
        /// </summary>
        protected string GetSyntaxCSharpType(IviNetType type, bool isArray)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            StringBuilder sb = new StringBuilder();

            if (ShouldLinkType(type))
            {
                sb.Append(Template.IviNetMethodAndPropertySyntaxCSharpTypeLinked);
                sb.Replace("%%key.nimbus.Link%%", GetLink(type));
            }
            else
            {
                sb.Append(Template.IviNetMethodAndPropertySyntaxCSharpType);
            }

            sb.Replace("%%key.nimbus.Name%%", LanguageNames.GetCSharp().GetName(type));

            sb.Replace("%%key.nimbus.Array%%", GetSyntaxCSharpArray(isArray));

            return sb.ToString();
        }

        /// <summary>
        /// Supplies the C# text used where a member has no return type.
        /// </summary>
        protected string GetSyntaxCSharpTypeVoid()
        {
            return Template.IviNetMethodAndPropertySyntaxCSharpTypeVoid;
        }

        private string GetSyntaxCSharpArray(bool isArray)
        {
            if (!isArray)
                return string.Empty;
            return Template.IviNetMethodAndPropertySyntaxCSharpTypeArray;
        }

        #endregion

        #region Common attributes

        /// <summary>
        /// Forwards the member's parameters to the collection overload.
        /// </summary>
        protected string GetParameterDescriptionEntries(IviNetMethodAndPropertyBase methOrProp, bool design, DriverBase driver)
        {
            return GetParameterDescriptionEntries(methOrProp.Parameters, design, driver);
        }

        /// <summary>
        /// Produces one description block per parameter in collection order, concatenated; an empty
        /// collection gives an empty string.
        /// </summary>
        protected string GetParameterDescriptionEntries(NamedItemCollection<IviNetParameter> parameters, bool design, DriverBase driver)
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");

            StringBuilder entries = new StringBuilder();

            foreach (IviNetParameter param in parameters)
                entries.Append(GetParameterDescriptionEntry(param, design, driver));

            return entries.ToString();
        }

        private string GetParameterDescriptionEntry(IviNetParameter param, bool design, DriverBase driver)
        {
            // Each block fills only the name and summary placeholders of the common parameter
            // description template.
            StringBuilder sb = new StringBuilder(Template.CommonParameterDescription);

            sb.Replace("%%key.nimbus.Name%%", param.Name);
            sb.Replace("%%key.nimbus.HelpSummary%%", GetParameterSummary(param, design, driver));

            return sb.ToString();
        }

        /// <summary>
        /// The summary is first encoded as HTML attribute text. In design mode an empty summary is
        /// replaced by default text, and ReplaceDesignTags receives an identifier formed from the
        /// description prefix followed by the parameter name.
        /// </summary>
        private string GetParameterSummary(IviNetParameter param, bool design, DriverBase driver)
        {
            string summary = StringUtility.TextToHtmlAttribute(param.HelpSummary);
            if (design && summary.Length == 0)
                summary = Template.CommonDesignParameterSummaryDefaultText;

            StringBuilder sb = new StringBuilder(ReplaceDesignTags(summary, Template.CommonParameterDescriptionPrefix + param.Name, design));

            // Constraint text is appended only when the parameter is a repeated-capability
            // identifier and its parent member has an associated repeated capability; both
            // conditions must hold.
            if (param.Kind == ParameterKind.RepCapIdentifier && param.ParentMethodOrProperty.AssociatedRepeatedCapability != null)
                sb.Append(GetRepCapModelConstraints(param, driver));

            return sb.ToString();
        }

        /// <summary>
        /// Fills the capability's qualified name and anchor, both resolved through the driver from
        /// the parent member's associated repeated capability.
        /// </summary>
        private string GetRepCapModelConstraints(IviNetParameter param, DriverBase driver)
        {
            StringBuilder sb = new StringBuilder(Template.IviNetMethodAndPropertyParameterDescriptionRepCap);

            sb.Replace("%%key.nimbus.RepCapName%%", GetRepCapQualifiedNameFromDriver(driver, param.ParentMethodOrProperty.AssociatedRepeatedCapability));
            sb.Replace("%%key.nimbus.RepCapAnchor%%", GetRepCapAnchorFromDriver(driver, param.ParentMethodOrProperty.AssociatedRepeatedCapability));

            return sb.ToString();
        }

        #endregion

        #region ReplaceTags

        protected string GetSupportedModels(ModelSpecificCollection<SupportedInfo> modelSpecificCollection, DriverBase driver)
        {
            if (modelSpecificCollection == null)
                throw new ArgumentNullException("supportedModels");
            if (driver == null)
                throw new ArgumentNullException("driver");

            StringBuilder sb = new StringBuilder();

            // Sorting uses the default string comparison, so the listed order does not depend on
            // the order of the collection.
            string[] models = driver.GetEffectiveSupportedModels(modelSpecificCollection).ToArray();
            Array.Sort(models);

            if (models.Length == 0)
            {
                sb.Append(Template.CommonModelsNone);
            }
            else if (models.Length == driver.SupportedModelsCount)
            {
                sb.Append(Template.CommonModelsAll);
            }
            else
            {
                // Lists each model with the Entry template and the final one with EntryLast. For
                // example, if the driver supports four models and the effective set is {B, A},
                // sorting gives A, B and the output is Entry(A) + EntryLast(B).
                for (int i = 0; i < models.Length; i++)
                {
                    if (i == models.Length - 1)
                        sb.Append(Template.CommonModelsEntryLast.Replace("%%key.nimbus.Model%%", models[i]));
                    else
                        sb.Append(Template.CommonModelsEntry.Replace("%%key.nimbus.Model%%", models[i]));
                }
            }

            return sb.ToString();
        }

        protected void ReplaceCommandParamTags(NamedItemCollection<IviNetParameter> parameters, IviNetType valueType, bool valueIsArray, StringBuilder source, IviNetInstrumentCommandSpecifier commandSpec, string model, DriverBase driver)
        {

            if (parameters == null)
                throw new ArgumentNullException("parameters");

            if (valueType == null)
                throw new ArgumentNullException("valueType");

            if (source == null)
                throw new ArgumentNullException("source");

            if (commandSpec == null)
                throw new ArgumentNullException("commandSpec");

            if (model == null)
                throw new ArgumentNullException("model");

            if (driver == null)
                throw new ArgumentNullException("driver");

            // Each tag's captured text is replaced throughout source. Replacement is chosen by
            // type: enum members' SCPI strings, then boolean SCPI strings, then the plain
            // parameter name, always wrapped in <u>.
            foreach (IviNetInstrumentCommandParamTag paramTag in commandSpec.ParamTags)
            {
                IviNetType type = null;
                bool typeIsArray = false;

                // The name "value" refers to a property's value, whose type comes from the caller,
                // rather than to a named entry in parameters.
                if (paramTag.ParamName == "value")
                {
                    type = valueType;
                    typeIsArray = valueIsArray;
                }
                else
                {
                    IviNetParameter param = parameters[paramTag.ParamName];
                    // When no parameter matches the tag, type stays null, so neither the enum
                    // branch nor the boolean branch applies and the tag becomes the underlined
                    // name.
                    if (param != null)
                    {
                        type = param.Type;
                        typeIsArray = param.Type.IsArray;
                    }
                }

                IviNetEnum enumType = type as IviNetEnum;
                // Arrays of enums or booleans are shown by name only, because the alternatives
                // list describes a single value.
                if (enumType != null && !typeIsArray)
                {
                    string scpiStringsForEnumMembers = GetScpiStringForEnumMembers(enumType.Members, model);
                    source.Replace(paramTag.Capture.Value, "<u>" + scpiStringsForEnumMembers + "</u>");
                }
                else if (type == IviNetPrimitiveType.Boolean && !typeIsArray)
                {
                    string scpiStringsForBooleans = GetScpiStringForBoolean(driver);
                    source.Replace(paramTag.Capture.Value, "<u>" + scpiStringsForBooleans + "</u>");
                }
                else
                {
                    source.Replace(paramTag.Capture.Value, "<u>" + paramTag.ParamName + "</u>");
                }
            }
        }

        /// <summary>
        /// Name tags are processed before index tags; each tag is replaced by the same helper.
        /// </summary>
        protected void ReplaceCommandRepCapTags(IviNetMethodAndPropertyBase methOrProp, StringBuilder source, IviNetInstrumentCommandSpecifier commandSpec)
        {
            if (methOrProp == null)
                throw new ArgumentNullException("parameters");

            if (source == null)
                throw new ArgumentNullException("source");

            if (commandSpec == null)
                throw new ArgumentNullException("commandSpec");

            foreach (InstrumentCommandRepCapNameTag repCapNameTag in commandSpec.RepCapNameTags)
            {
                ReplaceCommandRepCapTag(methOrProp, source, repCapNameTag);
            }

            foreach (InstrumentCommandRepCapIndexTag repCapIndexTag in commandSpec.RepCapIndexTags)
            {
                ReplaceCommandRepCapTag(methOrProp, source, repCapIndexTag);
            }
        }

        private static void ReplaceCommandRepCapTag(IviNetMethodAndPropertyBase methOrProp, StringBuilder source, InstrumentCommandRepCapTag repCapTag)
        {
            // A tag's explicit capability name takes precedence over the member's associated
            // capability. If neither supplies a name, the tag text stays in source unchanged.
            string repCapName = string.Empty;

            if (repCapTag.RepCapName.Length > 0)
            {
                repCapName = repCapTag.RepCapName;
            }
            else 
            {
                if (methOrProp.AssociatedRepeatedCapability != null)
                    repCapName = methOrProp.AssociatedRepeatedCapability.Name;
            }

            if (repCapName.Length > 0)
                source.Replace(repCapTag.Capture.Value, "<u>" + repCapName + "</u>");
        }

        /// <summary>
        /// Joins the command strings of every member that has a non-empty command for the model
        /// with '|', in enumeration order. For example, members mapped to VOLT and CURR give
        /// "VOLT|CURR". Members without a mapping for the model are skipped, and if none qualify
        /// the result is empty.
        /// </summary>
        private string GetScpiStringForEnumMembers(IEnumerable<IviNetEnumMember> enumMembers, string model)
        {
            StringBuilder sb = new StringBuilder();
            foreach (IviNetEnumMember enumMember in enumMembers)
            {
                if (enumMember.InstrumentCommandMap.ContainsModel(model) && 
                    enumMember.InstrumentCommandMap[model].Command.Length > 0)
                {
                    // The separator is added only before the second and later entries, so the
                    // result never starts with '|'.
                    if (sb.Length > 0)
                        sb.Append('|');

                    sb.Append(enumMember.InstrumentCommandMap[model].Command);
                }
            }

            return sb.ToString();
        }

        private string GetScpiStringForBoolean(DriverBase driver)
        {
            StringBuilder sb = new StringBuilder();
            // Only the first non-empty comma-separated entry of each default string is used. For
            // example, "ON,1" and "OFF,0" produce "ON|OFF".
            string booleanTrue = driver.CommandDefaultBooleanTrue.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
            if (!string.IsNullOrEmpty(booleanTrue))
                sb.Append(booleanTrue);
            
            string booleanFalse = driver.CommandDefaultBooleanFalse.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
            if (!string.IsNullOrEmpty(booleanFalse))
            {
                // If no true string was found, the false string is appended without a leading
                // separator; if neither is found, the result is empty.
                if (sb.Length > 0)
                    sb.Append('|');
                sb.Append(booleanFalse);
            }
            return sb.ToString();
        }
        #endregion
    }
}
