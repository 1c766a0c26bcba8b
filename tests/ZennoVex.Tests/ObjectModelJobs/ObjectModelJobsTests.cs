namespace ZennoVex.Tests.ObjectModelJobs
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using global::ObjectModelJobs;
    using Xunit;
    using ZennoVex.Nimbus;
    using ZennoVex.Nimbus.DriverProject;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Nimbus.IviCom;
    using ZennoVex.Nimbus.IviNet;

    /// <summary>The object model's jobs that no task calls, as the ObjectModelJobs example runs them.</summary>
    public class ObjectModelJobsTests
    {
        private const string Setup = "IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/";

        [Fact]
        public void NewIviCDriverIsSavedAndImportedAgain()
        {
            string[] classes = Jobs.AvailableInstrumentClasses();
            Assert.Equal(new[] { "IviDmm" }, classes);
            IviCDriver driver = Jobs.NewIviCDriver(true, classes);
            IviCDriver imported = Jobs.SaveAndImport(driver, Directory.CreateTempSubdirectory().FullName, "ExampleC");

            Assert.Equal("ExC", imported.IviC.Library.Prefix);
            Assert.Equal(new[] { "IviDriver", "IviDmm" }, imported.IviInstrumentClasses.Select(c => c.Name));
            Assert.Contains("ExC_Read", imported.IviC.Library.GetAllFunctions().Select(f => f.PrefixedName));
            Assert.Contains("ExC_WriteBytes", imported.IviC.Library.GetAllFunctions().Select(f => f.PrefixedName));
            Assert.Equal(driver.IviC.Library.GetAllFunctionsAndAttributes().Select(m => m.PrefixedName), imported.IviC.Library.GetAllFunctionsAndAttributes().Select(m => m.PrefixedName));
        }

        [Fact]
        public void NewIviNetDriverImplementsTheInherentInterfaceAndIsSavedAndImportedAgain()
        {
            IviNetDriver driver = Jobs.NewIviNetDriver(true, true, Jobs.AvailableInstrumentClasses());

            Assert.Equal("IExampleNet", driver.IviNet.Assembly.RootInterface.Name);
            Assert.Contains("IIviDriver", driver.IviNet.Assembly.RootClass.BaseInterfaces.Select(i => i.Name));
            string design = driver.SaveToXml();
            Assert.Contains("<IviNetAssembly Name=\"Ivi.Driver\"", design);
            Assert.Contains("ImplementedInterfaceMember=\"Ivi.Driver.IIviDriver.Close\"", design);

            IviNetDriver imported = Jobs.SaveAndImport(Jobs.WithoutCorePlaceholderClasses(driver), Directory.CreateTempSubdirectory().FullName, "ExampleNet");

            IviNetClass root = imported.IviNet.Assembly.RootClass;
            Assert.Equal("IExampleNet", imported.IviNet.Assembly.RootInterface.Name);
            Assert.Equal("ExampleNet", root.Name);
            Assert.Equal(driver.IviNet.Assembly.RootClass.BaseInterfaces.Select(i => i.Name), root.BaseInterfaces.Select(i => i.Name));
            Assert.Equal(driver.IviNet.Assembly.RootClass.BaseInterfaces.SelectMany(i => i.GetAllMembers(true)).Select(m => m.Name), root.BaseInterfaces.SelectMany(i => i.GetAllMembers(true)).Select(m => m.Name));
            Assert.Equal(driver.IviNet.Assembly.RootClass.GetAllMembers(false).Select(m => m.Name).OrderBy(n => n), root.GetAllMembers(false).Select(m => m.Name).OrderBy(n => n));
            Assert.Equal(driver.IviC.Library.GetAllFunctionsAndAttributes().Select(m => m.PrefixedName), imported.IviC.Library.GetAllFunctionsAndAttributes().Select(m => m.PrefixedName));
        }

        [Fact]
        public void NewIviComDriverIsSavedAndImportedAgain()
        {
            IviComDriver driver = Jobs.NewIviComDriver(true, false, Jobs.AvailableInstrumentClasses());
            Assert.Equal("IExampleCom", driver.IviCom.TypeLib.RootInterface.Name);
            Assert.Equal("ExampleCom.ExampleCom", driver.IviCom.TypeLib.RootClass.ProgId);

            IviComDriver imported = Jobs.SaveAndImport(driver, Directory.CreateTempSubdirectory().FullName, "ExampleCom");

            Assert.Contains("IIviDmm", imported.IviCom.TypeLib.RootClass.BaseInterfaces.Select(i => i.Name));
            IviComInterface root = imported.IviCom.TypeLib.RootInterface;
            Assert.Equal("IExampleCom", root.Name);
            Assert.Equal(driver.IviCom.TypeLib.RootInterface.GetAllMembers(true).Select(m => m.Name), root.GetAllMembers(true).Select(m => m.Name));
            Assert.Equal(IviComPrimitiveType.Boolean, root.GetAllMembers(true).OfType<IviComProperty>().Single(p => p.Name == InstrumentClass.InterchangeWarningIoAttributeName).Type);
            Assert.Equal("ExCom", imported.IviC.Library.Prefix);
        }

        [Fact]
        public void FactoryRefusesNullProjectName()
        {
            var error = Assert.Throws<ArgumentNullException>(() => IviCDriverFactory.CreateDriver(null, "ExC", "EX300", Jobs.Vendor, Jobs.Vendor, null, IOProvider.VisaC, false, false, LxiCapabilities.None));
            Assert.Equal("projectName", error.ParamName);
        }

        [Fact]
        public void ConfigStoreFileNamesModelsAndTheModifierChangesThem()
        {
            XmlDocument configStore = Jobs.ConfigStoreFile(Jobs.NewIviCDriver(false, new string[0]), DriverType.IviC);
            Assert.Equal("EX300", configStore.SelectSingleNode("IVI/Drivers/InstrumentizerDriver/VisaPnpId/InstrumentModelList").InnerText);
            Assert.Equal("ExC", configStore.SelectSingleNode("IVI/Drivers/InstrumentizerDriver/VisaPnpId/NiVisaPnp/Prefix").InnerText);
            int apis = configStore.SelectNodes(Setup + "PublishedAPIs/PublishedAPI").Count;

            Jobs.ChangeConfigStoreFile(configStore, "EX300,EX301", "EX301", new InstrumentClassInfo { Name = "IviDmm", Version = new Version(4, 1) });

            Assert.Equal("EX300,EX301", configStore.SelectSingleNode("IVI/Drivers/InstrumentizerDriver/VisaPnpId/InstrumentModelList").InnerText);
            Assert.Equal("EX301", configStore.SelectSingleNode(Setup + "DefaultInstrumentModel").InnerText);
            Assert.Equal(apis + 1, configStore.SelectNodes(Setup + "PublishedAPIs/PublishedAPI").Count);
            var added = (XmlElement)configStore.SelectSingleNode(Setup + "PublishedAPIs/PublishedAPI[Name='IviDmm' and MajorVersion='4' and MinorVersion='1']");
            Assert.NotNull(configStore.SelectSingleNode(Setup + "PublishedAPIFunctions/Function[@ID='" + added.GetAttribute("ID") + "']"));
        }

        [Fact]
        public void RemovingAPhysicalNameRemovesItAlsoWhenItWasQualified()
        {
            XmlDocument configStore = Jobs.ConfigStoreFile(Jobs.NewIviCDriver(false, new string[0]), DriverType.IviC);
            var modifier = new ConfigStoreXmlFileModifier();
            modifier.AddPhysicalNames(configStore, "Channel", new[] { "CH1", "CH2" });
            modifier.QualifyOrUnqualifyPhysicalNames(configStore, "Channel", true);

            modifier.RemovePhysicalNames(configStore, "Channel", new[] { "CH1" });

            Assert.Equal(new[] { "Channel!!CH2" }, configStore.SelectNodes(Setup + "PhysicalNames/PhysicalName/Name").Cast<XmlNode>().Select(n => n.InnerText));
        }

        [Fact]
        public void CDeclarationsNameParametersWithTheirCTypes()
        {
            IviCDriver driver = Jobs.NewIviCDriver(true, new string[0]);
            IviCFunction function = driver.IviC.Library.GetAllFunctions().Single(f => f.PrefixedName == "ExC_WriteBytes");
            IviCAttribute timeout = driver.IviC.Library.GetAllAttributes().Single(a => a.Type == IviCPrimitiveType.Int32);

            string declaration = IviCTypeUtility.GetFunctionDeclaration(function);
            Assert.StartsWith("ViStatus _VI_FUNC ExC_WriteBytes(ViSession Vi, ViInt64 ", declaration);
            Assert.Contains("ViByte " + function.Parameters.Single(p => p.IsArray).Name + "[ ]", declaration);
            Assert.EndsWith("(ViSession Vi, ViConstString RepCapIdentifier, ViInt32* AttributeValue);", IviCTypeUtility.GetAttributeGetterDeclaration(timeout));
            Assert.EndsWith("(ViSession Vi, ViConstString RepCapIdentifier, ViInt32 AttributeValue);", IviCTypeUtility.GetAttributeSetterDeclaration(timeout));
        }

        [Fact]
        public void IdlDeclarationsNameParametersWithTheirIdlTypes()
        {
            IviComMethod method = Jobs.ExampleComDesign(RepoPaths.Root).IviCom.TypeLib.Interfaces.Single().Methods.Single();

            Assert.Equal("[in] double Range", IdlTypeUtility.GetParameterDeclaration(method.Parameters.Single()));
            Assert.Equal("[out] double* Range", IdlTypeUtility.GetParameterDeclaration(method.Parameters.Single().Type, false, ParameterDirection.Out, "Range"));
            Assert.Equal("[out, retval] double* pRetVal", IdlTypeUtility.GetRetValParameterDeclaration(method.ReturnValueType, method.ReturnValueIsArray, "pRetVal"));
            Assert.Equal("double Range, double* pRetVal", IviComTypeUtility.GetMethodSignatureParameters(method));
        }

        [Fact]
        public void PiaDocumentationOfTheRegisteredTypeLibraryIsImported()
        {
            IviComTypeLibrary typeLib = Jobs.ExampleComDesign(RepoPaths.Root).IviCom.TypeLib;

            PrimaryInteropAssemblyDocumentationImporter.Import(typeLib);

            IviComMethod method = typeLib.Interfaces.Single().Methods.Single();
            Assert.Equal("Takes one measurement (primary interop assembly documentation).", method.HelpSummary);
            Assert.Equal("The measurement range, in volts.", method.Parameters.Single().HelpSummary);
        }
    }
}
