namespace ObjectModelJobs
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using ZennoVex.Nimbus;
    using ZennoVex.Nimbus.DriverProject;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Nimbus.IviCom;
    using ZennoVex.Nimbus.IviNet;

    /// <summary>
    /// Runs the object model's jobs that no task calls (see <see cref="Jobs"/>) and prints what
    /// each gives. The saved designs go to the folder given as the first argument, or examples/out/ObjectModelJobs.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string repoRoot = RepoRoot();
            string output = args.Length > 0 ? args[0] : Path.Combine(repoRoot, "examples", "out", "ObjectModelJobs");
            string[] classes = Jobs.AvailableInstrumentClasses();
            Console.WriteLine("Instrument classes in the install folder: " + string.Join(", ", classes));
            string[] someClasses = classes.Take(1).ToArray();

            IviCDriver cDriver = null;
            foreach (var (iviC, directIo, driverClasses) in new[] { (false, false, new string[0]), (false, false, someClasses), (true, false, someClasses), (true, true, someClasses) })
            {
                string variant = directIo ? "Full" : iviC ? "IviC" : driverClasses.Length > 0 ? "Classes" : "Plain";
                Console.WriteLine();
                Console.WriteLine("== " + (iviC ? "with IVI-C part" : "without IVI-C part") + (directIo ? " and Direct I/O" : ", no Direct I/O") + ", instrument classes [" + string.Join(", ", driverClasses) + "] ==");

                Run("IVI.NET", () =>
                {
                    IviNetDriver net = Jobs.NewIviNetDriver(iviC, directIo, driverClasses);
                    IviNetClass root = net.IviNet.Assembly.RootClass;
                    Print("IVI.NET", net, "root interface " + net.IviNet.Assembly.RootInterface.Name + ", root class " + root.Name + " implementing " + string.Join(", ", root.BaseInterfaces.Select(i => i.Name)),
                        root.BaseInterfaces.SelectMany(i => i.GetAllMembers(true)).Select(m => m.Name));
                    Run("  IVI.NET design as the factory makes it", () => Jobs.SaveAndImport(net, output, "ExampleNet" + variant + "AsMade"));
                    Console.WriteLine("  without the factory's IviDriverCore placeholder classes:");
                    Reimported(Jobs.SaveAndImport(Jobs.WithoutCorePlaceholderClasses(net), output, "ExampleNet" + variant), output, "ExampleNet" + variant);
                });
                Run("IVI-COM", () =>
                {
                    IviComDriver com = Jobs.NewIviComDriver(iviC, directIo, driverClasses);
                    IviComClass root = com.IviCom.TypeLib.RootClass;
                    Print("IVI-COM", com, "root interface " + com.IviCom.TypeLib.RootInterface.Name + ", root class " + root.Name + " implementing " + string.Join(", ", root.BaseInterfaces.Select(i => i.Name)),
                        root.BaseInterfaces.SelectMany(i => i.GetAllMembers(false)).Select(m => m.Name));
                    Reimported(Jobs.SaveAndImport(com, output, "ExampleCom" + variant), output, "ExampleCom" + variant);
                });
                // An IVI-C driver is its own IVI-C part: without one it takes no instrument class, so that run would repeat the plain one.
                if (!iviC && driverClasses.Length > 0)
                {
                    continue;
                }

                Run("IVI-C", () =>
                {
                    IviCDriver c = Jobs.NewIviCDriver(directIo, driverClasses);
                    Print("IVI-C", c, "library " + c.IviC.Library.Prefix, c.IviC.Library.GetAllFunctionsAndAttributes().Select(m => m.PrefixedName));
                    Reimported(Jobs.SaveAndImport(c, output, "ExampleC" + variant), output, "ExampleC" + variant);
                    cDriver = c;
                });
            }

            Console.WriteLine();
            Console.WriteLine("== Config-store file of the IVI-C driver (ConfigStoreXmlFileGenerator) ==");
            XmlDocument configStore = Jobs.ConfigStoreFile(cDriver, DriverType.IviC);
            PrintConfigStore(configStore);
            Console.WriteLine("-- after ConfigStoreXmlFileModifier --");
            Jobs.ChangeConfigStoreFile(configStore, "EX300,EX301,EX302", "EX301", new InstrumentClassInfo { Name = "IviDmm", Version = new Version(4, 1) });
            PrintConfigStore(configStore);

            Console.WriteLine();
            Console.WriteLine("== C declarations of the IVI-C driver (IviCTypeUtility) ==");
            Console.WriteLine(IviCTypeUtility.GetFunctionDeclaration(cDriver.IviC.Library.GetAllFunctions().Last()));
            IviCAttribute attribute = cDriver.IviC.Library.GetAllAttributes().Last();
            Console.WriteLine(IviCTypeUtility.GetAttributeGetterDeclaration(attribute));
            Console.WriteLine(IviCTypeUtility.GetAttributeSetterDeclaration(attribute));

            Console.WriteLine();
            IviComDriver design = Jobs.ExampleComDesign(repoRoot);
            Console.WriteLine("== IDL and C++ parameters of examples/designs/ExampleIviCom.xml (IdlTypeUtility, IviComTypeUtility) ==");
            foreach (IviComMethod method in design.IviCom.TypeLib.Interfaces.SelectMany(i => i.Methods))
            {
                string retVal = method.ReturnValueType != IviComPrimitiveType.Void ? ", " + IdlTypeUtility.GetRetValParameterDeclaration(method.ReturnValueType, method.ReturnValueIsArray, "pRetVal") : string.Empty;
                Console.WriteLine("IDL: HRESULT " + method.Name + "(" + string.Join(", ", method.Parameters.Select(IdlTypeUtility.GetParameterDeclaration)) + retVal + ")");
                Console.WriteLine("C++: STDMETHOD(" + method.Name + ")(" + IviComTypeUtility.GetMethodSignatureParameters(method) + ")");
            }

            Console.WriteLine();
            Console.WriteLine("== PIA documentation of the same type library (PrimaryInteropAssemblyDocumentationImporter) ==");
            IviComInterface measurement = design.IviCom.TypeLib.Interfaces.First();
            Console.WriteLine("before: " + measurement.Name + ": " + measurement.HelpSummary);
            PrimaryInteropAssemblyDocumentationImporter.Import(design.IviCom.TypeLib);
            Console.WriteLine("after:  " + measurement.Name + ": " + measurement.HelpSummary);
            Console.WriteLine("        " + measurement.Methods.First().Name + ": " + measurement.Methods.First().HelpSummary);
        }

        /// <summary>Runs one driver kind's job; where a part it rests on is missing here, says so and goes on.</summary>
        private static void Run(string kind, Action job)
        {
            try
            {
                job();
            }
            catch (Exception ex)
            {
                Console.WriteLine(kind + ": stops here in " + ex.TargetSite.DeclaringType.Name + "." + ex.TargetSite.Name + ": " + ex.GetType().Name + ": " + ex.Message);
            }
        }

        private static void Print(string kind, DriverBase driver, string root, System.Collections.Generic.IEnumerable<string> members)
        {
            Console.WriteLine(kind + " driver " + driver.Name + ", " + root + ", members: " + string.Join(", ", members));
        }

        private static void Reimported(DriverBase imported, string output, string name)
        {
            Console.WriteLine("  saved " + Path.Combine(output, name + ".xml") + ", imported again: " + imported.Name + " (" + imported.DefaultInstrumentModel + ")");
        }

        private static void PrintConfigStore(XmlDocument configStore)
        {
            const string Driver = "IVI/Drivers/InstrumentizerDriver/";
            Console.WriteLine("models: " + configStore.SelectSingleNode(Driver + "VisaPnpId/InstrumentModelList").InnerText
                + "; default model: " + configStore.SelectSingleNode(Driver + "DriverSetup/InstrumentizerDriver/DefaultInstrumentModel").InnerText
                + "; published APIs: " + string.Join(", ", configStore.SelectNodes(Driver + "DriverSetup/InstrumentizerDriver/PublishedAPIs/PublishedAPI").Cast<XmlElement>()
                    .Select(e => e.GetAttribute("ID") + " " + e["Name"].InnerText + " " + e["MajorVersion"].InnerText + "." + e["MinorVersion"].InnerText + " " + e["Type"].InnerText)));
        }

        private static string RepoRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "ZennoVex.sln")))
            {
                dir = dir.Parent;
            }
            return dir != null ? dir.FullName : Directory.GetCurrentDirectory();
        }
    }
}
