/*
 * Fills a config-store XML template for one driver by replacing bracketed placeholders with values
 * read from the driver model. The driver type (IviNet, IviC or IviCom) decides which sub-model
 * supplies each value. GetFileContent drives the process: private getters supply scalar fields,
 * and builders expand repeated XML fragments for published APIs, their interface references and
 * physical names. Published API entries and their references are numbered separately from the same
 * base, so both builders must yield specifications in the same order to keep the ids paired.
 * Physical names use their own base of 100, so the two id ranges stay apart while fewer than 50
 * APIs are published.
 */
using ZennoVex.Nimbus.IviNet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZennoVex.Nimbus.DriverProject
{
	public class ConfigStoreXmlFileGenerator
	{
		/// <summary>
		/// First id given to a published API fragment; each further specification takes the next
		/// integer.
		/// </summary>
		public const int PublishedApiIndexBase = 50;
		/// <summary>
		/// First id for physical name fragments, counted across all repeated capabilities together.
		/// </summary>
		public const int PhysicalNameIndexBase = 100;

		/// <summary>
		/// Throws for a null driver, and the description lookup throws ArgumentException for any
		/// type other than IviNet, IviC or IviCom. StringBuilder.Replace substitutes every
		/// occurrence, and each later replacement also scans text inserted earlier, so a model
		/// value containing a later placeholder token would be replaced too.
		/// </summary>
		public string GetFileContent(DriverBase driver, DriverType driverType)
		{
			if (driver == null)
			{
				throw new ArgumentNullException("driver");
			}

			StringBuilder fileContent = new StringBuilder(ConfigStoreXmlFileTemplate.Body);
			fileContent.Replace(@"[DRIVER_NAME]", this.GetDriverName(driver));
			fileContent.Replace(@"[SUPPORTED_MODELS]", this.GetPhysicalNames(driver));
			fileContent.Replace(@"[NATIVE_DRIVER_PREFIX]", this.GetNativeDriverPrefix(driver, driverType));
			fileContent.Replace(@"[DESCRIPTION]", this.GetDriverDescription(driver, driverType));
			fileContent.Replace(@"[NATIVE_DRIVER_MODULE_NAME_32]", this.Get32BitNativeModuleName(driver, driverType));
			fileContent.Replace(@"[NATIVE_DRIVER_MODULE_NAME_64]", this.Get64BitNativeModuleName(driver, driverType));
			fileContent.Replace(@"[ASSEMBLY_FULLY_QUALIFIED_NAME]", this.GetIviNetAssemblyFullyQualifiedName(driver, driverType));
			fileContent.Replace(@"[PROG_ID]", GetRootProgId(driver, driverType));
			fileContent.Replace(@"[ROOT_CLASS_DESCRIPTION]", GetRootClassDescription(driver, driverType));
			fileContent.Replace(@"[LIST_OF_PUBLISHED_API]", this.GetPublishedApiList(driver, driverType));
			fileContent.Replace(@"[LIST_OF_PUBLISHED_API_REFS]", this.GetPublishedApiListReferencesInInterfaces(driver, driverType));
			fileContent.Replace(@"[LIST_OF_PHYSICAL_NAMES]", this.GetPhysicalNamesTable(driver));

			return fileContent.ToString();
		}

		/// <summary>
		/// Returns the raw template with every placeholder still in place.
		/// </summary>
		public string GetEmptyConfigStore()
		{
			return ConfigStoreXmlFileTemplate.Body;
		}

		/// <summary>
		/// Only IviNet drivers supply the assembly-qualified name of the root class; other types
		/// get an empty string.
		/// </summary>
		private string GetIviNetAssemblyFullyQualifiedName(DriverBase driver, DriverType driverType)
		{
			return (driverType != DriverType.IviNet) ? String.Empty : driver.IviNet.Assembly.RootClass.AssemblyQualifiedName;
		}

		/// <summary>
		/// IviC drivers use their library prefix, while IviNet and IviCom use the software module
		/// name.
		/// </summary>
		private string GetNativeDriverPrefix(DriverBase driver, DriverType driverType)
		{
			return (driverType != DriverType.IviC) ? driver.SoftwareModuleName : driver.IviC.Library.Prefix;
		}

		private string GetDriverDescription(DriverBase driver, DriverType driverType)
		{
			switch (driverType)
			{
				case DriverType.IviNet:
					return driver.IviNet.Description;
				case DriverType.IviC:
					return driver.IviC.Description;
				case DriverType.IviCom:
					return driver.IviCom.Description;
				default:
					throw new ArgumentException("Unsupported driver type", "driverType");
			}
		}

		private string GetDriverName(DriverBase driver)
		{
			return driver.DefaultInstrumentModel;
		}

		private string GetPhysicalNames(DriverBase driver)
		{
			return driver.SupportedModels;
		}

		/// <summary>
		/// Returns empty for IviNet or when no IviC model exists; otherwise appends the extension,
		/// so a ModuleName32 of "drv_32" becomes "drv_32.dll".
		/// </summary>
		private string Get32BitNativeModuleName(DriverBase driver, DriverType driverType)
		{
			if (driverType == DriverType.IviNet || driver.IviC == null)
			{
				return String.Empty;
			}

			return driver.ModuleName32 + ".dll";
		}

		private string Get64BitNativeModuleName(DriverBase driver, DriverType driverType)
		{
			if (driverType == DriverType.IviNet || driver.IviC == null)
			{
				return String.Empty;
			}

			return driver.ModuleName64 + ".dll";
		}

		/// <summary>
		/// Emits one fragment per specification in three passes tagged extension,
		/// interchangeability and other, and carries the index across passes. For example, an
		/// IviNet driver with two instrument classes gives ids 50 and 51, both tagged extension,
		/// because the other two sources are empty for that type.
		/// </summary>
		private string GetPublishedApiList(DriverBase driver, DriverType driverType)
		{
			StringBuilder otherPublishedApi = new StringBuilder();
			int publishedApiIndex = ConfigStoreXmlFileGenerator.PublishedApiIndexBase;

			foreach (SpecificationInfo supportedApiEntry in this.GetExtendedCapabilitySpecsForDriverType(driver, driverType))
			{
				otherPublishedApi.Append(this.GetPublishedApi(
					publishedApiIndex,
					supportedApiEntry.Name,
					supportedApiEntry.Version.Major,
					supportedApiEntry.Version.Minor,
					"extension"));

				publishedApiIndex++;
			}

			foreach (SpecificationInfo supportedApiEntry in this.GetInterchangeabilityGuidelineSpecsForDriverType(driver, driverType))
			{
				otherPublishedApi.Append(this.GetPublishedApi(
					publishedApiIndex,
					supportedApiEntry.Name,
					supportedApiEntry.Version.Major,
					supportedApiEntry.Version.Minor,
					"interchangeability"));

				publishedApiIndex++;
			}

			foreach (SpecificationInfo supportedApiEntry in this.GetExportedSpecificationsForDriverType(driver, driverType))
			{
				otherPublishedApi.Append(this.GetPublishedApi(
					publishedApiIndex,
					supportedApiEntry.Name,
					supportedApiEntry.Version.Major,
					supportedApiEntry.Version.Minor,
					"other"));

				publishedApiIndex++;
			}

			return otherPublishedApi.ToString();
		}

		/// <summary>
		/// Public so callers can build a single fragment. A null name or type throws, and every
		/// occurrence of each placeholder in the fragment template is replaced.
		/// </summary>
		public string GetPublishedApi(
			int idIndex,
			string name,
			int versionMajor,
			int versionMinor,
			string type)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			StringBuilder publishedApi = new StringBuilder(ConfigStoreXmlFileTemplate.PublishedApiElement);
			publishedApi.Replace(@"[ID_INDEX]", idIndex.ToString());
			publishedApi.Replace(@"[NAME]", name);
			publishedApi.Replace(@"[VERSION_MAJOR]", versionMajor.ToString());
			publishedApi.Replace(@"[VERSION_MINOR]", versionMinor.ToString());
			publishedApi.Replace(@"[TYPE]", type);
			return publishedApi.ToString();
		}

		/// <summary>
		/// Produces one reference per specification with the same numbering as GetPublishedApiList.
		/// The first two loops run in the opposite order there, but the ids still match because for
		/// any driver type at most one of those two sources yields entries.
		/// </summary>
		private string GetPublishedApiListReferencesInInterfaces(DriverBase driver, DriverType driverType)
		{
			StringBuilder otherPublishedApiRefs = new StringBuilder();
			int publishedApiIndex = ConfigStoreXmlFileGenerator.PublishedApiIndexBase;

			foreach (SpecificationInfo sp in this.GetInterchangeabilityGuidelineSpecsForDriverType(driver, driverType))
			{
				otherPublishedApiRefs.Append(this.GetPublishedApiRef(publishedApiIndex));
				publishedApiIndex++;
			}

			foreach (SpecificationInfo sp in this.GetExtendedCapabilitySpecsForDriverType(driver, driverType))
			{
				otherPublishedApiRefs.Append(this.GetPublishedApiRef(publishedApiIndex));
				publishedApiIndex++;
			}

			foreach (SpecificationInfo sp in this.GetExportedSpecificationsForDriverType(driver, driverType))
			{
				otherPublishedApiRefs.Append(this.GetPublishedApiRef(publishedApiIndex));
				publishedApiIndex++;
			}

			return otherPublishedApiRefs.ToString();
		}

		public string GetPublishedApiRef(int idIndex)
		{
			StringBuilder publishedApiRef = new StringBuilder(ConfigStoreXmlFileTemplate.PublishedApiRef);
			publishedApiRef.Replace(@"[ID_INDEX]", idIndex.ToString());
			return publishedApiRef.ToString();
		}

		/// <summary>
		/// Walks every expanded instance of every repeated capability and numbers them continuously
		/// from PhysicalNameIndexBase. For example, a capability with instances "1" and "2"
		/// followed by one with instance "A" yields ids 100, 101 and 102.
		/// </summary>
		private string GetPhysicalNamesTable(DriverBase driver)
		{
			StringBuilder otherPhysicalNames = new StringBuilder();
			int physicalNameIndex = ConfigStoreXmlFileGenerator.PhysicalNameIndexBase;

			foreach (RepeatedCapability repCap in driver.RepeatedCapabilities)
			{
				foreach (string instanceName in repCap.ExpandPhysicalNameLists())
				{
					otherPhysicalNames.Append(this.GetPhysicalName(physicalNameIndex, repCap.Name, instanceName, repCap.UseQualifiedPhysicalNames));
					physicalNameIndex++;
				}
			}

			return otherPhysicalNames.ToString();
		}

		/// <summary>
		/// When qualifyWithRepCapName is true the instance is written as repCapName::instanceName,
		/// so "Channel" and "1" give "Channel::1"; otherwise the bare instance name is used.
		/// </summary>
		public string GetPhysicalName(
			int idIndex,
			string repCapName,
			string instanceName,
			bool qualifyWithRepCapName)
		{
			if (repCapName == null)
			{
				throw new ArgumentNullException("repCapName");
			}

			if (instanceName == null)
			{
				throw new ArgumentNullException("instanceName");
			}

			StringBuilder physicalName = new StringBuilder(ConfigStoreXmlFileTemplate.PhysicalNameElement);
			physicalName.Replace(@"[ID_INDEX]", idIndex.ToString());
			physicalName.Replace(@"[REPCAP_NAME]", repCapName);
			physicalName.Replace(@"[INSTANCE_NAME]", qualifyWithRepCapName ? repCapName + "::" + instanceName : instanceName);
 			return physicalName.ToString();
		}

		/// <summary>
		/// Instrument classes count as interchangeability guidelines only for IviCom drivers.
		/// </summary>
		private IEnumerable<SpecificationInfo> GetInterchangeabilityGuidelineSpecsForDriverType(DriverBase driver, DriverType driverType)
		{
			switch (driverType)
			{
				case DriverType.IviCom:
					return driver.IviInstrumentClasses;
				default:
					return Enumerable.Empty<SpecificationInfo>();
			}
		}

		/// <summary>
		/// Instrument classes count as extended capabilities only for IviNet drivers.
		/// </summary>
		private IEnumerable<SpecificationInfo> GetExtendedCapabilitySpecsForDriverType(DriverBase driver, DriverType driverType)
		{
			switch (driverType)
			{
				case DriverType.IviNet:
					return driver.IviInstrumentClasses;
				default:
					return Enumerable.Empty<SpecificationInfo>();
			}
		}

		/// <summary>
		/// For a driver that is not IviNet and has an IviC model, keeps only the instrument classes
		/// from which the IviC library uses at least one function or attribute. The query is
		/// deferred, so it runs again each time it is enumerated, once per builder.
		/// </summary>
		private IEnumerable<SpecificationInfo> GetExportedSpecificationsForDriverType(DriverBase driver, DriverType driverType)
		{
			if (driverType == DriverType.IviNet || driver.IviC == null)
			{
				return Enumerable.Empty<SpecificationInfo>();
			}

			return from ic in driver.IviInstrumentClasses
				   where driver.IviC.Library.IsAnyFunctionOrAttributeFromIviSpecification(ic)
				   select ic;
		}

		/// <summary>
		/// Only IviCom drivers supply a ProgID, which is read from the type library's root class.
		/// </summary>
		private string GetRootProgId(DriverBase driver, DriverType driverType)
		{
			return (driverType != DriverType.IviCom) ? String.Empty : driver.IviCom.TypeLib.RootClass.ProgId;
		}

		/// <summary>
		/// Returns the IviC library prefix when an IviC model exists and the type is not IviNet;
		/// otherwise returns empty.
		/// </summary>
		private string GetRootClassDescription(DriverBase driver, DriverType driverType)
		{
			if (driverType == DriverType.IviNet || driver.IviC == null)
			{
				return String.Empty;
			}

			return driver.IviC.Library.Prefix;
		}
	}
}
