/*
 * Describes an IVI.NET driver project as a DriverBase: it supplies a fixed project kind and a
 * software module name built from IviNet values, and it hands XML loading and saving to separate
 * importer and exporter objects. A static helper builds three ".ctor" method models and appends
 * them to a given class. That helper is independent of instance state, apart from the driver's
 * type cache, which supplies the lock type.
 */
using System;
using System.Diagnostics;

namespace ZennoVex.Nimbus.IviNet {
    /// <summary>Represents an IVI.NET driver.</summary>
    [DebuggerDisplay (@"\{BaseName = {BaseName}}")]
    public sealed class IviNetDriver : DriverBase {

        public IviNetDriver() {
        }

        #region Public Properties

        /// <summary>Gets the value for the Kind attribute in VisualStudio.ivinetproj.</summary>
        public override string ProjectKind {
            get { return "ivinetproj"; }
        }

        /// <summary>Gets the value for the IviNetAssemblyProject/SoftwareModuleName element in VisualStudio.ivinetproj.</summary>
        public override string SoftwareModuleName {
            get {
                // The module name joins the default namespace, the Major, Minor and Build version
                // parts, and the target framework short name with dots. Revision is left out. For
                // example, namespace "My.Driver", version 1.2.3 and short name "Fx40" give
                // "My.Driver.1.2.3.Fx40".
                return String.Format ("{0}.{1}.{2}.{3}.{4}",
                                        IviNet.Assembly.DefaultNamespace,
                                        IviNet.Version.Major,
                                        IviNet.Version.Minor,
                                        IviNet.Version.Build,
                                        IviNet.TargetFrameworkVersionShortName);
            }
        }

        #endregion

        #region Implementation of IDriver

        /// <summary>
        /// Appends three constructor overloads to cls.Methods in a fixed order: the
        /// three-parameter, four-parameter and six-parameter forms. Nothing checks for constructors
        /// already on the class, so a second call adds another three. Every parameter's
        /// ParentMethodOrProperty is set to the method that owns it.
        /// </summary>
        public static void AddStandardConstructors (IviNetDriver driver, IviNetClass cls) {
            // Both arguments are checked before anything is added, so a null argument leaves cls
            // unchanged.
            if (driver == null) {
                throw new ArgumentNullException (@"driver");
            }

            if (cls == null) {
                throw new ArgumentNullException (@"cls");
            }

            // constructor 1: resourceName, idQuery, reset

            IviNetMethod m = new IviNetMethod {
                Name = @".ctor",
                ParentType = cls,
                ReturnValueType = IviNetPrimitiveType.Void,
                HelpSummary = HelpSummaries.IviNetConstructor
            };

            // Parameters are added in signature order, so the order of these Add calls sets the
            // order of the constructor's parameters.
            IviNetParameter param = new IviNetParameter {
                Name = @"ResourceName",
                ParentMethodOrProperty = m,
                Type = IviNetPrimitiveType.String,
                HelpSummary = HelpSummaries.IviNetConstructorResourceNameParameter
            };
            m.Parameters.Add (param);

            param = new IviNetParameter {
                Name = @"IdQuery",
                ParentMethodOrProperty = m,
                Type = IviNetPrimitiveType.Boolean,
                HelpSummary = HelpSummaries.IviNetConstructorIdQueryParameter
            };
            m.Parameters.Add (param);

            param = new IviNetParameter {
                Name = @"Reset",
                ParentMethodOrProperty = m,
                Type = IviNetPrimitiveType.Boolean,
                HelpSummary = HelpSummaries.IviNetConstructorResetParameter
            };
            m.Parameters.Add (param);

            // The method is added to the class only after its parameter list is complete.
            cls.Methods.Add (m);

            // constructor 2: resourceName, idQuery, reset, options

            m = new IviNetMethod {
                Name = @".ctor",
                ReturnValueType = IviNetPrimitiveType.Void,
                ParentType = cls,
                HelpSummary = HelpSummaries.IviNetConstructor
            };

            // Each overload gets new parameter objects and does not reuse the earlier ones. This
            // is needed because each parameter's ParentMethodOrProperty must point at its own
            // method. This overload is the first one with a trailing Options string.
            param = new IviNetParameter {
                Name = @"ResourceName",
                ParentMethodOrProperty = m,
                Type = IviNetPrimitiveType.String,
                HelpSummary = HelpSummaries.IviNetConstructorResourceNameParameter
            };
            m.Parameters.Add (param);

            param = new IviNetParameter {
                Name = @"IdQuery",
                ParentMethodOrProperty = m,
                Type = IviNetPrimitiveType.Boolean,
                HelpSummary = HelpSummaries.IviNetConstructorIdQueryParameter
            };
            m.Parameters.Add (param);

            param = new IviNetParameter {
                Name = @"Reset",
                ParentMethodOrProperty = m,
                Type = IviNetPrimitiveType.Boolean,
                HelpSummary = HelpSummaries.IviNetConstructorResetParameter
            };
            m.Parameters.Add (param);

            param = new IviNetParameter {
                Name = @"Options",
                ParentMethodOrProperty = m,
                Type = IviNetPrimitiveType.String,
                HelpSummary = HelpSummaries.IviNetConstructorOptionsParameter
            };
            m.Parameters.Add (param);

            cls.Methods.Add (m);

            // constructor 3: resourceName, idQuery, reset, lockType, accessKey, options

            m = new IviNetMethod {
                Name = @".ctor",
                ParentType = cls,
                ReturnValueType = IviNetPrimitiveType.Void,
                HelpSummary = HelpSummaries.IviNetConstructor
            };

            param = new IviNetParameter {
                Name = @"ResourceName",
                ParentMethodOrProperty = m,
                Type = IviNetPrimitiveType.String,
                HelpSummary = HelpSummaries.IviNetConstructorResourceNameParameter
            };
            m.Parameters.Add (param);

            param = new IviNetParameter {
                Name = @"IdQuery",
                ParentMethodOrProperty = m,
                Type = IviNetPrimitiveType.Boolean,
                HelpSummary = HelpSummaries.IviNetConstructorIdQueryParameter
            };
            m.Parameters.Add (param);

            param = new IviNetParameter {
                Name = @"Reset",
                ParentMethodOrProperty = m,
                Type = IviNetPrimitiveType.Boolean,
                HelpSummary = HelpSummaries.IviNetConstructorResetParameter
            };
            m.Parameters.Add (param);

            // LockType is not a primitive; it comes from the driver's type cache, and this is the
            // only use of driver in the method.
            param = new IviNetParameter {
                Name = @"LockType",
                ParentMethodOrProperty = m,
                Type = driver.IviNetTypeCache.InherentTypes.LockType,
                HelpSummary = HelpSummaries.IviNetConstructorLockTypeParameter
            };
            m.Parameters.Add (param);

            param = new IviNetParameter {
                Name = @"AccessKey",
                ParentMethodOrProperty = m,
                Type = IviNetPrimitiveType.String,
                HelpSummary = HelpSummaries.IviNetConstructorAccessKeyParameter
            };
            m.Parameters.Add (param);

            param = new IviNetParameter {
                Name = @"Options",
                ParentMethodOrProperty = m,
                Type = IviNetPrimitiveType.String,
                HelpSummary = HelpSummaries.IviNetConstructorOptionsParameter
            };
            m.Parameters.Add (param);
            // The third overload places LockType and AccessKey between Reset and Options. All
            // three overloads therefore share the leading ResourceName, IdQuery, Reset sequence.
            cls.Methods.Add (m);
        }

        /// <summary>
        /// Builds and returns a new driver from the XML through the importer, and this instance's
        /// own state is not used.
        /// </summary>
        public override DriverBase LoadFromXml (string xml) {
            ZennoVex.Nimbus.Serialization.IviNetDriverXmlImporter imp = new ZennoVex.Nimbus.Serialization.IviNetDriverXmlImporter ();
            return imp.Import (xml);
        }

        public override string SaveToXml () {
            ZennoVex.Nimbus.Serialization.IviNetDriverXmlExporter exp = new ZennoVex.Nimbus.Serialization.IviNetDriverXmlExporter ();
            // Exports only this driver. An empty array is passed for the IviNet assemblies, so
            // none are given to the exporter.
            return exp.Export (this, new IviNetAssembly[0]);
        }
        #endregion
    }
}
