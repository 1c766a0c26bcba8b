/*
 * Builds HTML fragments for the syntax and parameter sections of help pages on IVI-COM methods and
 * properties. It does this by copying template strings from the inherited Template and replacing
 * their %_..._% placeholders. The Visual Basic, C# and C++ paths each join per-parameter entries,
 * using a separate "last" template for the final parameter. Each path renders types by choosing a
 * linked or plain type template through ShouldLinkType and GetLink. Parameter descriptions and
 * supported-model lists are returned as strings, while instrument command text is edited in place
 * in a StringBuilder the caller supplies. The class declares no fields of its own.
 */
namespace ZennoVex.Nimbus.Help {
    using System.Linq;
    using ZennoVex.Nimbus.IviCom;

    /// <summary>
    /// Adds per-parameter, per-type and command-text rendering helpers to the base generator; the
    /// markup it emits comes from the Template given to the base constructor, together with the
    /// strings returned by the helpers it calls.
    /// </summary>
    public class IviComMethodAndPropertyHtmlFileGenerator : IviComDriverHtmlFileGenerator {
        #region Constructors

        public IviComMethodAndPropertyHtmlFileGenerator(IviComDriverHtmlTemplate template) : base(template) {}

        #endregion //Constructors

        #region Member Functions

        /// <summary>
        /// Appends one entry per parameter in collection order, using the regular entry template
        /// for all but the final parameter and the Last template for the final one, so any
        /// separators live in the templates. For three parameters the result is entry, entry, last;
        /// a single parameter uses only the Last template, and an empty collection gives an empty
        /// string.
        /// </summary>
        protected string GetSyntaxVisualBasicParameters(IviComMethodAndPropertyBase methOrProp) {
            if (methOrProp == null) {
                throw new System.ArgumentNullException("methOrProp");
            }

            var str = new System.Text.StringBuilder();

            for (int i = 0; i < methOrProp.Parameters.Count; i++) {
                if (i < (methOrProp.Parameters.Count - 1)) {
                    str.Append(this.GetSyntaxVBparam(methOrProp.Parameters[i]));
                    continue;
                }
                str.Append(this.GetSyntaxVBparamLast(methOrProp.Parameters[i]));
            }

            return str.ToString();
        }
        
        /// <summary>
        /// Fills the VB entry template with the parameter name, the rendered type (which may carry
        /// a hyperlink) and the direction text.
        /// </summary>
        private string GetSyntaxVBparam(IviComParameter param) {
            var str = new System.Text.StringBuilder(Template.IviComMethodAndPropertySyntaxVisualBasicParameterEntry);
            str.Replace("%_PARAM_NAME_%", param.Name);
            str.Replace("%_VB_PARAM_TYPE_%", this.GetSyntaxVisualBasicType(param.Type, param.IsArray));
            str.Replace("%_VB_PARAM_DIRECTION_%", this.GetSyntaxVBparamDirection(param.Direction));
            return str.ToString();
        }

        /// <summary>
        /// Same replacements as GetSyntaxVBparam, but starting from the final-entry template.
        /// </summary>
        private string GetSyntaxVBparamLast(IviComParameter param) {
            var str = new System.Text.StringBuilder(Template.IviComMethodAndPropertySyntaxVisualBasicParameterEntryLast);
            str.Replace("%_PARAM_NAME_%", param.Name);
            str.Replace("%_VB_PARAM_TYPE_%", this.GetSyntaxVisualBasicType(param.Type, param.IsArray));
            str.Replace("%_VB_PARAM_DIRECTION_%", this.GetSyntaxVBparamDirection(param.Direction));
            return str.ToString();
        }

        /// <summary>
        /// Out shares the InOut text, so VB output does not tell them apart; any other direction
        /// value leaves the empty string, which removes the placeholder from the entry.
        /// </summary>
        private string GetSyntaxVBparamDirection(ParameterDirection dir) {
            string s = string.Empty;
            switch (dir) {
                case ParameterDirection.In:
                    s = Template.IviComMethodAndPropertySyntaxVisualBasicParameterDirectionIn;
                    break;
                case ParameterDirection.InOut:
                case ParameterDirection.Out:
                    s = Template.IviComMethodAndPropertySyntaxVisualBasicParameterDirectionInOut;
                    break;
            }
            return s;
        }

        /// <summary>
        /// When ShouldLinkType is true, the linked template is used and %_HYPERLINK_% is filled
        /// first; the type name and array marker are then replaced in whichever template was
        /// chosen. The placeholder spellings here must match the template text exactly, or the
        /// tokens stay in the output.
        /// </summary>
        protected string GetSyntaxVisualBasicType(IviComType type, bool isArray) {
            if (type == null) {
                throw new System.ArgumentNullException("type");
            }

            var sb = new System.Text.StringBuilder();
            if (ShouldLinkType(type)) {
                sb.Append(Template.IviComMethodAndPropertySyntaxVisualBasicTypeLinked);
                sb.Replace("%_HYPERLINK_%", GetLink(type));
            }
            else {
                sb.Append(Template.IviComMethodAndPropertySyntaxVisualBasicType);
            }
            sb.Replace("%_TYPE_NAME_%", IviComTypeUtility.GetSyntaxVisualBasicTypeName(type));
            sb.Replace("%_ARRAY_SYMBLOLS_%", this.GetArraySymbols(isArray));

            return sb.ToString();
        }

        /// <summary>
        /// Scalars get an empty string, so the array placeholder simply disappears from the type
        /// text.
        /// </summary>
        private string GetArraySymbols(bool isArray) {
            if (!isArray) {
                return string.Empty;
            }

            return Template.IviComMethodAndPropertySyntaxVisualBasicTypeArray;
        }

        /// <summary>
        /// Same last-entry pattern as the VB version: the final parameter uses the C# Last
        /// template, and an empty collection yields an empty string.
        /// </summary>
        protected string GetSyntaxCSharpParameters(IviComMethodAndPropertyBase methOrProp) {
            if (methOrProp == null) {
                throw new System.ArgumentNullException("methOrProp");
            }

            var str = new System.Text.StringBuilder();

            for (int i = 0; i < methOrProp.Parameters.Count; i++) {
                if (i < (methOrProp.Parameters.Count - 1)) {
                    str.Append(this.GetSyntaxCSharpParameter(methOrProp.Parameters[i]));
                    continue;
                }
                str.Append(GetSyntaxCSharpParameterLast(methOrProp.Parameters[i]));
            }

            return str.ToString();
        }

        protected string GetSyntaxCSharpParameter(IviComParameter param) {
            if (param == null) {
                throw new System.ArgumentNullException("param");
            }

            var str = new System.Text.StringBuilder(Template.IviComMethodAndPropertySyntaxCSharpParameterEntry);
            str.Replace("%_PARAM_NAME_%", param.Name);
            str.Replace("%_CS_PARAM_TYPE_%", GetSyntaxCSharpType(param.Type, param.IsArray));
            str.Replace("%_CS_PARAM_DIRECTION_%", this.GetSyntaxCSharpDir(param.Direction));
            return str.ToString();
        }

        protected string GetSyntaxCSharpParameterLast(IviComParameter param) {
            if (param == null) {
                throw new System.ArgumentNullException("param");
            }

            var str = new System.Text.StringBuilder(Template.IviComMethodAndPropertySyntaxCSharpParameterEntryLast);
            str.Replace("%_PARAM_NAME_%", param.Name);
            str.Replace("%_CS_PARAM_TYPE_%", GetSyntaxCSharpType(param.Type, param.IsArray));
            str.Replace("%_CS_PARAM_DIRECTION_%", this.GetSyntaxCSharpDir(param.Direction));
            return str.ToString();
        }

        /// <summary>
        /// Renders a property setter's value argument as a final C# entry with the fixed name
        /// "value" and the caller's type, array flag and direction.
        /// </summary>
        protected string GetSyntaxCSharpParameterPropertyVal(IviComType type, bool isArray, ParameterDirection direction) {
            if (type == null) {
                throw new System.ArgumentNullException("type");
            }
            var str = new System.Text.StringBuilder(Template.IviComMethodAndPropertySyntaxCSharpParameterEntryLast);
            str.Replace("%_PARAM_NAME_%", "value");
            str.Replace("%_CS_PARAM_TYPE_%", GetSyntaxCSharpType(type, isArray));
            str.Replace("%_CS_PARAM_DIRECTION_%", this.GetSyntaxCSharpDir(direction));
            return str.ToString();
		}

        /// <summary>
        /// Mirrors the VB mapping: Out and InOut share one text, and unlisted values produce an
        /// empty direction.
        /// </summary>
        private string GetSyntaxCSharpDir(ParameterDirection dir) {
            string s = string.Empty;
            switch (dir) {
                case ParameterDirection.In:
                    s = Template.IviComMethodAndPropertySyntaxCSharpParameterDirectionIn;
                    break;
                case ParameterDirection.InOut:
                case ParameterDirection.Out:
                    s = Template.IviComMethodAndPropertySyntaxCSharpParameterDirectionInOut;
                    break;
            }
            return s;
        }

        /// <summary>
        /// Same linked-or-plain choice as the VB type, with the C# type name from IviComTypeUtility
        /// and the C# array marker.
        /// </summary>
        protected string GetSyntaxCSharpType(IviComType type, bool isArray) {
            if (type == null) {
                throw new System.ArgumentNullException("type");
            }

            var sb = new System.Text.StringBuilder();
            if (ShouldLinkType(type)) {
                sb.Append(Template.IviComMethodAndPropertySyntaxCSharpTypeLinked);
                sb.Replace("%_HYPERLINK_%", GetLink(type));
            }
            else {
                sb.Append(Template.IviComMethodAndPropertySyntaxCSharpType);
            }

            sb.Replace("%_TYPE_NAME_%", IviComTypeUtility.GetSyntaxCSharpTypeName(type));
            sb.Replace("%_ARRAY_SYMBLOLS_%", this.GetCSharpArraySymbols(isArray));

            return sb.ToString();
        }

        protected string GetSyntaxCSharpTypeVoid() {
            return Template.IviComMethodAndPropertySyntaxCSharpTypeVoid;
        }

        private string GetCSharpArraySymbols(bool isArray) {
            if (!isArray) {
                return string.Empty;
            }

            return Template.IviComMethodAndPropertySyntaxCSharpTypeArray;
        }

        /// <summary>
        /// Unlike the VB and C# entries, the C++ entry has no direction placeholder; direction and
        /// array-ness are passed into the type rendering instead.
        /// </summary>
        protected string GetSyntaxCppParameter(IviComParameter param) {
            if (param == null) {
                throw new System.ArgumentNullException("param");
            }

            var str = new System.Text.StringBuilder(Template.IviComMethodAndPropertySyntaxCppParameterEntry);
            str.Replace("%_PARAM_NAME_%", param.Name);
            str.Replace("%_CPP_PARAM_TYPE_%", GetSyntaxCppType(param.Type, param.IsArray, param.Direction));
            return str.ToString();
        }

        protected string GetSyntaxCppParameterLast(IviComParameter param) {
            if (param == null) {
                throw new System.ArgumentNullException("param");
            }

            var str = new System.Text.StringBuilder(Template.IviComMethodAndPropertySyntaxCppParameterEntryLast);
            str.Replace("%_PARAM_NAME_%", param.Name);
            str.Replace("%_CPP_PARAM_TYPE_%", GetSyntaxCppType(param.Type, param.IsArray, param.Direction));
            return str.ToString();
        }

        protected string GetSyntaxCppParameterPropertyVal(IviComType type, bool isArray, ParameterDirection direction) {
            if (type == null) {
                throw new System.ArgumentNullException("type");
            }

            var str = new System.Text.StringBuilder(Template.IviComMethodAndPropertySyntaxCppParameterEntryLast);
            str.Replace("%_PARAM_NAME_%", "value");
            str.Replace("%_CPP_PARAM_TYPE_%", GetSyntaxCppType(type, isArray, direction));
            return str.ToString();
        }

        /// <summary>
        /// Renders the return value as a final C++ entry named "retVal", always with direction Out.
        /// </summary>
        protected string GetSyntaxCppParameterRetVal(IviComType type, bool isArray) {
            if (type == null) {
                throw new System.ArgumentNullException("type");
            }

            var str = new System.Text.StringBuilder(Template.IviComMethodAndPropertySyntaxCppParameterEntryLast);
            str.Replace("%_PARAM_NAME_%", "retVal");
            str.Replace("%_CPP_PARAM_TYPE_%", GetSyntaxCppType(type, isArray, ParameterDirection.Out));
            return str.ToString();
        }

        /// <summary>
        /// There is no array placeholder here; GetSyntaxCppTypeName receives the array flag and
        /// direction and folds both into the type name.
        /// </summary>
        protected string GetSyntaxCppType(IviComType type, bool isArray, ParameterDirection direction)
		{
			if (type == null) {
				throw new System.ArgumentNullException("type");
			}

			var sb = new System.Text.StringBuilder();
			if (ShouldLinkType(type)) {
				sb.Append(Template.IviComMethodAndPropertySyntaxCppTypeLinked);
				sb.Replace("%_HYPERLINK_%", GetLink(type));
			} else {
				sb.Append(Template.IviComMethodAndPropertySyntaxCppType);
			}

			sb.Replace("%_TYPE_NAME_%", IviComTypeUtility.GetSyntaxCppTypeName(type, isArray, direction));

			return sb.ToString();
		}

        /// <summary>
        /// Produces one description per parameter in order, with no special final entry; the design
        /// flag and driver pass through to each entry.
        /// </summary>
        protected string GetParameterDescriptionEntries(IviComMethodAndPropertyBase methOrProp, bool design, DriverBase driver) {
            if (methOrProp == null) {
                throw new System.ArgumentNullException("methOrProp");
            }

            var sb = new System.Text.StringBuilder();
            foreach (IviComParameter param in methOrProp.Parameters) {
                sb.Append(this.GetParameterDescriptionEntry(param, design, driver));
            }
            return sb.ToString();
        }

        private string GetParameterDescriptionEntry(IviComParameter param, bool design, DriverBase driver) {
            var str = new System.Text.StringBuilder(Template.CommonParameterDescription);
            str.Replace("%_PARAM_NAME_%", param.Name);
            str.Replace("%_PARAM_SUMMARY_%", this.GetParameterDescription(param, design, driver));
            return str.ToString();
        }

        /// <summary>
        /// The help summary is converted with TextToHtmlAttribute. In design mode, an empty result
        /// becomes the text "NEED DESCRIPTION PARAM" so the gap is visible. ReplaceDesignTags
        /// receives "=" plus the parameter name, e.g. "=channel". Repeated-capability info is
        /// appended only when the parameter is a RepCapIdentifier and its owning method or property
        /// has an associated repeated capability.
        /// </summary>
        private string GetParameterDescription(IviComParameter param, bool design, DriverBase driver) {
            string summary = EvneVex.Utility.StringUtility.TextToHtmlAttribute(param.HelpSummary);
            if (design && summary.Length == 0) {
                summary = "NEED DESCRIPTION PARAM";
            }
            var sb = new System.Text.StringBuilder(
                ReplaceDesignTags(summary, "=" + param.Name, design));

            if ((param.Kind == ParameterKind.RepCapIdentifier) && (param.ParentMethodOrProperty.AssociatedRepeatedCapability != null)) {
                sb.Append(this.GetParameterRepCapInfo(param, driver));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Takes both the name and the anchor from the driver for the owner's associated repeated
        /// capability; the caller has already checked that this capability is non-null.
        /// </summary>
        private string GetParameterRepCapInfo(IviComParameter param, DriverBase driver) {
            var sb = new System.Text.StringBuilder(Template.IviComMethodAndPropertyParameterDescriptionRepCap);
            sb.Replace("%_REPCAP_UNQUALIFIED_NAME_%", GetRepCapQualifiedNameFromDriver(driver, param.ParentMethodOrProperty.AssociatedRepeatedCapability));
            sb.Replace("%_REPCAP_REF_%", GetRepCapAnchorFromDriver(driver, param.ParentMethodOrProperty.AssociatedRepeatedCapability));
            return sb.ToString();
        }

        /// <summary>
        /// Three outcomes: no effective models gives the None text, and a count equal to
        /// driver.SupportedModelsCount gives the All text. Any other count gives a list with the
        /// final model in the Last template. For example, with five driver models and effective
        /// models "B","A", the output is Entry("A") followed by EntryLast("B").
        /// </summary>
        protected string GetSupportedModels(ModelSpecificCollection<SupportedInfo> modelSpecificCollection, DriverBase driver) {
            if (modelSpecificCollection == null) {
                throw new System.ArgumentNullException("modelSpecificCollection");
            }
            if (driver == null) {
                throw new System.ArgumentNullException("driver");
            }

            var sb = new System.Text.StringBuilder();

            // OrderBy on strings uses the default comparer, so list order follows
            // culture-sensitive string comparison.
            var models = driver.GetEffectiveSupportedModels(modelSpecificCollection).OrderBy(n => n).ToList();
            if (models.Count == 0) {
                sb.Append(Template.CommonModelsNone);
            }
            else if (models.Count == driver.SupportedModelsCount) {
                sb.Append(Template.CommonModelsAll);
            }
            else {
                for (int i = 0; i < models.Count; i++) {
                    if (i == (models.Count - 1)) {
                        sb.Append(Template.CommonModelsEntryLast.Replace("%_INST_MODEL_%", models[i]));
                    }
                    else {
                        sb.Append(Template.CommonModelsEntry.Replace("%_INST_MODEL_%", models[i]));
                    }
                }
            }
            return sb.ToString();
        }

        protected void ReplaceCommandParamTags(
			NamedItemCollection<IviComParameter> parameters,
			IviComType valueType,
			bool valueIsArray,
			NamedItemCollection<EnumMemberInstrumentCommandInfo> membersInfo,
			System.Text.StringBuilder source,
			IviComInstrumentCommandSpecifier commandSpec
        ) {
            if (parameters == null) {
                throw new System.ArgumentNullException("parameters");
			}
			if (valueType == null) {
				throw new System.ArgumentNullException("valueType");
			}
			if (membersInfo == null) {
				throw new System.ArgumentNullException("membersInfo");
			}
			if (source == null) {
				throw new System.ArgumentNullException("source");
			}
			if (commandSpec == null) {
				throw new System.ArgumentNullException("commandSpec");
			}

            // Each parameter tag is resolved to a type. The reserved name "_PropVal_" means the
            // property value and takes valueType and valueIsArray; any other name is looked up in
            // parameters. A non-array enum becomes "<" plus its members' command strings joined by
            // "|" plus ">", for example "<ON|OFF>". A non-array Boolean becomes the same form
            // built from the IVI_VAL_TRUE and IVI_VAL_FALSE entries. Anything else becomes
            // "<ParamName>". StringBuilder.Replace changes every occurrence of the matched text,
            // not just the tag's own position.
            foreach (IviComInstrumentCommandOrResponseParamTag paramTag in commandSpec.ParamTags) {
                IviComType paramType = null;
                bool isArray = false;
                if (paramTag.ParamName == "_PropVal_") {
                    paramType = valueType;
                    isArray = valueIsArray;
                }
                else {
                    // A name with no matching parameter leaves paramType null, so the tag falls
                    // through to the plain "<ParamName>" form.
                    IviComParameter param = parameters[paramTag.ParamName];
					if (param != null) {
						paramType = param.Type;
						isArray = param.IsArray;
					}
                }

                IviComEnum pEnum = paramType as IviComEnum;
                if ((pEnum != null) && (!isArray)) {
                    string membersText = this.GetCommandParamsEnumText(membersInfo, pEnum.GetMemberNames());
                    source.Replace(paramTag.Match.Value, "<" + membersText + ">");
                }
                else if (paramType == IviComPrimitiveType.Boolean && !isArray) {
                    string membersText = this.GetCommandParamsEnumText(membersInfo, new string[] { "IVI_VAL_TRUE", "IVI_VAL_FALSE" });
                    source.Replace(paramTag.Match.Value, "<" + membersText + ">");
                }
                else {
                    source.Replace(paramTag.Match.Value, "<" + paramTag.ParamName + ">");
                }
            }
        }

        /// <summary>
        /// Replaces name tags first and then index tags; each tag goes through ReplaceRepCapTag
        /// with the same owner and buffer.
        /// </summary>
        protected void ReplaceCommandRepCapTags(IviComMethodAndPropertyBase methOrProp, System.Text.StringBuilder source, IviComInstrumentCommandSpecifier commandSpec) {
            if (methOrProp == null) {
                throw new System.ArgumentNullException("methOrProp");
            }
            if (source == null) {
                throw new System.ArgumentNullException("source");
            }
            if (commandSpec == null) {
                throw new System.ArgumentNullException("commandSpec");
            }

            foreach (var repCapNameTag in commandSpec.RepCapNameTags) {
                ReplaceRepCapTag(methOrProp, source, repCapNameTag);
            }

            foreach (var repCapIndexTag in commandSpec.RepCapIndexTags) {
                ReplaceRepCapTag(methOrProp, source, repCapIndexTag);
            }
        }

        /// <summary>
        /// The tag's own repeated-capability name takes priority, and otherwise the owner's
        /// associated capability name is used. If neither exists, the tag text is left unchanged in
        /// source. When a name is found, every occurrence of the captured text becomes
        /// "&lt;Name&gt;".
        /// </summary>
        private static void ReplaceRepCapTag(IviComMethodAndPropertyBase methOrProp, System.Text.StringBuilder source, InstrumentCommandRepCapTag repCapTag) {
            string repCapName = string.Empty;
            if (repCapTag.RepCapName.Length > 0) {
                repCapName = repCapTag.RepCapName;
            }
            else if (methOrProp.AssociatedRepeatedCapability != null) {
                repCapName = methOrProp.AssociatedRepeatedCapability.Name;
            }
            if (repCapName.Length > 0) {
                source.Replace(repCapTag.Capture.Value, "<" + repCapName + ">");
            }
        }

        /// <summary>
        /// Looks up each member name in the info collection and skips members that are missing or
        /// have an empty command. Kept commands are joined with "|" and the trailing pipe is
        /// trimmed. For example, commands "ON", "" and "OFF" build "ON|OFF|" and return "ON|OFF".
        /// If no member has a command, the result is empty and the caller writes "&lt;&gt;".
        /// </summary>
        private string GetCommandParamsEnumText(NamedItemCollection<EnumMemberInstrumentCommandInfo> enumListInfo, string[] enumList) {
            var sb = new System.Text.StringBuilder();
            foreach (string enumMemberName in enumList) {
                var enumMemberInfo = enumListInfo[enumMemberName];
                if ((enumMemberInfo != null) && (enumMemberInfo.Command.Length > 0)) {
                    sb.Append(enumMemberInfo.Command);
                    sb.Append("|");
                }
            }
            return sb.ToString().TrimEnd(new char[] { '|' });
        }

        #endregion //Member Functions
    }
}
