namespace ZennoVex.Nimbus.Help
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Nimbus.VisaNet;
    using ZennoVex.Utility;

    public class IviCFunctionAndAttributeHtmlFileGenerator : IviCDriverHtmlFileGenerator
    {
        public IviCFunctionAndAttributeHtmlFileGenerator(IviCDriverHtmlTemplate template) : base(template)
        {
        }

        protected string GetSupportedModels(ModelSpecificCollection<SupportedInfo> modelSpecificCollection, DriverBase driver)
        {
            if (modelSpecificCollection == null)
            {
                throw new ArgumentNullException("modelSpecificCollection");
            }

            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            var sb = new StringBuilder();

            // Sorting gives a stable model order in the page regardless of how the collection
            // stores them.
            var models = driver.GetEffectiveSupportedModels(modelSpecificCollection).OrderBy(x => x).ToList();
            if (models.Count == 0)
            {
                sb.Append(this.Template.CommonModelsNone);
            }
            else if (models.Count == driver.SupportedModelsCount)
            {
                sb.Append(this.Template.CommonModelsAll);
            }
            else
            {
                for (var i = 0; i < models.Count; i++)
                {
                    // The last model uses its own entry template, which lets the separator be left
                    // off after the final item.
                    if (i == models.Count - 1)
                    {
                        sb.Append(this.Template.CommonModelsEntryLast.Replace("%%Model%%", models[i]));
                    }
                    else
                    {
                        sb.Append(this.Template.CommonModelsEntry.Replace("%%Model%%", models[i]));
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Each parameter tag in the command template is turned into a readable placeholder wrapped
        /// in percent signs: enum choices, boolean words, or the parameter name.
        /// </summary>
        protected void ReplaceCommandParamTags(NamedItemCollection<IviCFunctionParameter> parameters, IviCType valueType, bool valueIsArray, StringBuilder source, IviCInstrumentCommandSpecifier commandSpec, string model, DriverBase driver)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            if (valueType == null)
            {
                throw new ArgumentNullException("valueType");
            }

            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (commandSpec == null)
            {
                throw new ArgumentNullException("commandSpec");
            }

            foreach (var paramTag in commandSpec.ParamTags)
            {
                IviCType parameterType = null;
                var paramIsArray = false;

                // "Value" is reserved for the attribute value itself and takes its type from
                // valueType, not from the parameter list, even if a parameter of that name exists.
                if (paramTag.ParamName == "Value")
                {
                    parameterType = valueType;
                    paramIsArray = valueIsArray;
                }
                else
                {
                    var param = parameters[paramTag.ParamName];
                    // An unknown parameter name leaves the type null, so the tag falls through to
                    // the plain "%name%" placeholder.
                    if (param != null)
                    {
                        parameterType = param.Type;
                        paramIsArray = param.IsArray;
                    }
                }

                var enumType = parameterType as IviCEnum;
                // Enum and boolean arrays are not expanded into choice lists; they get the plain
                // parameter name placeholder like any other type.
                if (enumType != null && !paramIsArray)
                {
                    var repl = this.GetEnumCommand(enumType.Members, model);
                    // Replace swaps every occurrence of this capture text, so duplicate tags in
                    // one template are all handled on the first pass and later passes find
                    // nothing.
                    source.Replace(paramTag.Capture.Value, "%" + repl + "%");
                    continue;
                }

                // Boolean is matched by reference to the shared primitive instance, so only that
                // instance gets the true/false words.
                if (parameterType == IviCPrimitiveType.Boolean && !paramIsArray)
                {
                    var repl = this.GetBooleanCommand(driver);
                    source.Replace(paramTag.Capture.Value, "%" + repl + "%");
                    continue;
                }

                source.Replace(paramTag.Capture.Value, "%" + paramTag.ParamName + "%");
            }
        }

        protected void ReplaceCommandRepCapTags(IviCFunctionAndAttributeBase funcOrAttr, StringBuilder source, IviCInstrumentCommandSpecifier commandSpec)
        {
            if (funcOrAttr == null)
            {
                throw new ArgumentNullException("funcOrAttr");
            }

            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (commandSpec == null)
            {
                throw new ArgumentNullException("commandSpec");
            }

            foreach (var repCapNameTag in commandSpec.RepCapNameTags)
            {
                ReplaceRepCapName(funcOrAttr, source, repCapNameTag);
            }

            foreach (var repCapIndexTag in commandSpec.RepCapIndexTags)
            {
                // Index tags are replaced with the repeated capability name as well, the same way
                // as name tags.
                ReplaceRepCapName(funcOrAttr, source, repCapIndexTag);
            }
        }

        /// <summary>
        /// Replaces &lt;repcap:name&gt; or &lt;repcap:index&gt; in <paramref name="source"/> with the
        /// repeated capability name given in the tag or, failing that, the name of the repeated
        /// capability of <paramref name="funcOrAttr"/>. If neither is available, the tag is not replaced.
        /// </summary>
        /// <param name="funcOrAttr">The function or attribute to use for looking up the name of
        /// the repeated capability. This may have no repeated capability.</param>
        /// <param name="source">Text to edit.</param>
        /// <param name="tag">The tag to search for and replace.</param>
        static void ReplaceRepCapName(IviCFunctionAndAttributeBase funcOrAttr, StringBuilder source, InstrumentCommandRepCapTag tag)
        {
            var repCapName = string.Empty;
            // A name written in the tag itself wins over the repeated capability of the function
            // or attribute.
            if (tag.RepCapName.Length > 0)
            {
                repCapName = tag.RepCapName;
            }
            else if (funcOrAttr.AssociatedRepeatedCapability != null)
            {
                repCapName = funcOrAttr.AssociatedRepeatedCapability.Name;
            }

            // With no name from either source the tag text stays in the output unchanged.
            if (repCapName.Length > 0)
            {
                source.Replace(tag.Capture.Value, "%" + repCapName + "%");
            }
        }

        /// <summary>
        /// Builds up a string to report all the members of <paramref name="members"/> for model <paramref name="model"/>.
        /// </summary>
        /// <param name="members">The members to write out.</param>
        /// <param name="model">The model to look up data for.</param>
        /// <returns>A string in the form "Member1|Member2|..."</returns>
        string GetEnumCommand(IEnumerable<IviCEnumMember> members, string model)
        {
            var sb = new StringBuilder();

            foreach (var member in members)
            {
                // Members with no command for this model, or an empty command, are skipped
                // entirely, so the list can come back empty and the tag becomes "%%".
                if (member.InstrumentCommandMap.ContainsModel(model) && member.InstrumentCommandMap[model].Command.Length > 0)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append('|');
                    }

                    sb.Append(member.InstrumentCommandMap[model].Command);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Works out what command taps for TRUE and FALSE to use for the boolean replacement
        /// tags for driver <paramref name="driver"/>.
        /// </summary>
        /// <param name="driver">The driver to target.</param>
        /// <returns>The entry to use for the boolean tags.</returns>
        /// <remarks>The result comes in the form TrueWord|FalseWord, using the first
        /// entry of each comma-separated list.</remarks>
        string GetBooleanCommand(DriverBase driver)
        {
            var result = new StringBuilder();

            // Only the first non-empty entry of the comma list is used; empty entries are dropped,
            // so ",ON,1" yields "ON". If no entry remains, no true word is written.
            var booleanWord = driver.CommandDefaultBooleanTrue.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
            if (!string.IsNullOrEmpty(booleanWord))
            {
                result.Append(booleanWord);
            }

            booleanWord = driver.CommandDefaultBooleanFalse.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
            if (!string.IsNullOrEmpty(booleanWord))
            {
                // The separator goes in only when a true word was written, so a driver with only a
                // false word gets "OFF" rather than "|OFF". With both, the result is like
                // "ON|OFF".
                if (result.Length > 0)
                {
                    result.Append('|');
                }

                result.Append(booleanWord);
            }

            return result.ToString();
        }
    }
}
