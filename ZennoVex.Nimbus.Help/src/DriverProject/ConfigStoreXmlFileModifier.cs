/*
 * Edits a loaded config store XmlDocument in place, under the IVI/Drivers/InstrumentizerDriver
 * tree. Simple setters overwrite the text of fixed elements. The physical-name and published-API
 * methods add or remove child entries, using ConfigStoreXmlFileGenerator to build their XML and
 * private helpers to choose IDs and keep names qualified. IDs are read as one leading character
 * followed by an integer, and a new ID is one more than the largest one already in the document,
 * so callers keep no counter between calls. Missing target elements are skipped rather than
 * created, while null arguments throw ArgumentNullException.
 */
namespace ZennoVex.Nimbus.DriverProject {
	
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;

	public class ConfigStoreXmlFileModifier {

		/// <summary>
		/// Builds the XML text for new PhysicalName, PublishedAPI and reference entries and
		/// supplies the index bases the ID helpers start from; this class only decides where that
		/// text goes.
		/// </summary>
		private ConfigStoreXmlFileGenerator generator = new ConfigStoreXmlFileGenerator();

		/// <summary>
		/// Each Set method below follows one pattern: reject null arguments, find one element by a
		/// fixed path from the document root, and overwrite its text.
		/// </summary>
		public void SetInstrumentModels(XmlDocument configStore, string models) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (models == null) {
				throw new ArgumentNullException("models");
			}
			// Set instrument models
			XmlElement instrumentModelElement = configStore.SelectSingleNode("IVI/Drivers/InstrumentizerDriver/VisaPnpId/InstrumentModelList") as XmlElement;
			// A store lacking this element is left as it is; no error is raised and nothing is
			// created.
			if (instrumentModelElement != null) {
				// InnerText replaces every child node with a single text node, and characters such
				// as '<' in the value are escaped rather than parsed as markup.
				instrumentModelElement.InnerText = models;
			}
		}

		/// <summary>
		/// Unlike the VisaPnpId setters, this target sits under DriverSetup, next to the
		/// PhysicalNames and PublishedAPIs containers.
		/// </summary>
		public void SetDefaultInstrumentModel(XmlDocument configStore, string model) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (model == null) {
				throw new ArgumentNullException("model");
			}
			// Set default instrument model
			XmlElement defaultInstrumentModelElement = configStore.SelectSingleNode("IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/DefaultInstrumentModel") as XmlElement;
			if (defaultInstrumentModelElement != null) {
				defaultInstrumentModelElement.InnerText = model;
			}
		}

		public void SetSoftwareModuleName(XmlDocument configStore, string name) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (name == null) {
				throw new ArgumentNullException("name");
			}
			// Set software module name
			XmlElement nameElement = configStore.SelectSingleNode("IVI/Drivers/InstrumentizerDriver/VisaPnpId/NiVisaPnp/Name") as XmlElement;
			if (nameElement != null) {
				nameElement.InnerText = name;
			}
		}

		public void SetSoftwareModuleDescription(XmlDocument configStore, string description) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (description == null) {
				throw new ArgumentNullException("description");
			}
			// Set software module description
			XmlElement descriptionElement = configStore.SelectSingleNode("IVI/Drivers/InstrumentizerDriver/VisaPnpId/NiVisaPnp/Description") as XmlElement;
			if (descriptionElement != null) {
				descriptionElement.InnerText = description;
			}
		}

		public void SetProgId(XmlDocument configStore, string progId) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (progId == null) {
				throw new ArgumentNullException("progId");
			}
			// Set ProgId
			XmlElement progIdElement = configStore.SelectSingleNode("IVI/Drivers/InstrumentizerDriver/VisaPnpId/NiVisaPnp/ProgId") as XmlElement;
			if (progIdElement != null) {
				progIdElement.InnerText = progId;
			}
		}

		public void SetPrefix(XmlDocument configStore, string prefix) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (prefix == null) {
				throw new ArgumentNullException("prefix");
			}
			// Set prefix
			XmlElement prefixElement = configStore.SelectSingleNode("IVI/Drivers/InstrumentizerDriver/VisaPnpId/NiVisaPnp/Prefix") as XmlElement;
			if (prefixElement != null) {
				prefixElement.InnerText = prefix;
			}
		}

		/// <summary>
		/// Writes ModulePath32 only; SetModulePath64 writes the sibling ModulePath64, so setting
		/// both paths takes one call to each.
		/// </summary>
		public void SetModulePath32(XmlDocument configStore, string modulePath) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (modulePath == null) {
				throw new ArgumentNullException("modulePath");
			}
			// Set module path
			XmlElement modulePathElement = configStore.SelectSingleNode("IVI/Drivers/InstrumentizerDriver/VisaPnpId/NiVisaPnp/ModulePath32") as XmlElement;
			if (modulePathElement != null) {
				modulePathElement.InnerText = modulePath;
			}
		}

		public void SetModulePath64(XmlDocument configStore, string modulePath) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (modulePath == null) {
				throw new ArgumentNullException("modulePath");
			}
			// Set module path
			XmlElement modulePathElement = configStore.SelectSingleNode("IVI/Drivers/InstrumentizerDriver/VisaPnpId/NiVisaPnp/ModulePath64") as XmlElement;
			if (modulePathElement != null) {
				modulePathElement.InnerText = modulePath;
			}
		}

		/// <summary>
		/// Delegates to SetPublishedApi, which matches entries on class name, major and minor
		/// version, and the Type text passed here.
		/// </summary>
		public void AddIviComPublishedApi(XmlDocument configStore, SpecificationInfo instrClass) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (instrClass == null) {
				throw new ArgumentNullException("instrClass");
			}
			this.SetPublishedApi(configStore, instrClass, "IviDcPwr");
		}

		public void AddIviCPublishedApi(XmlDocument configStore, SpecificationInfo instrClass) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (instrClass == null) {
				throw new ArgumentNullException("instrClass");
			}
			this.SetPublishedApi(configStore, instrClass, "IviDcPwr");
		}

		/// <summary>
		/// Uses the same match keys as the Add methods, so an entry added by AddIviComPublishedApi
		/// is found by this call.
		/// </summary>
		public void RemoveIviComPublishedApi(XmlDocument configStore, SpecificationInfo instrClass) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (instrClass == null) {
				throw new ArgumentNullException("instrClass");
			}
			this.RemovePublishedApi(configStore, instrClass, "IviDcPwr");
		}

		public void RemoveIviCPublishedApi(XmlDocument configStore, SpecificationInfo instrClass) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (instrClass == null) {
				throw new ArgumentNullException("instrClass");
			}
			this.RemovePublishedApi(configStore, instrClass, "IviDcPwr");
		}

		/// <summary>
		/// Names are handled in array order, and each new entry is appended before the next name's
		/// ID is computed from a fresh scan, so later names see the entries added for earlier ones.
		/// </summary>
		public void AddPhysicalNames(XmlDocument configStore, string repCapName, string[] physicalNames) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (repCapName == null) {
				throw new ArgumentNullException("repCapName");
			}
			if (physicalNames == null) {
				throw new ArgumentNullException("physicalNames");
			}
			foreach (string name in physicalNames) {
				XmlElement physicalNamesElement = configStore.SelectSingleNode("IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/PhysicalNames") as XmlElement;
				if (physicalNamesElement != null) {
					bool isNonUnique = false;
					// An exact match means an unqualified entry of this name exists in any RepCap:
					// it is renamed, for example Ch1 with Description DMM becomes DMM!!Ch1, and
					// the new entry is flagged non-unique.
					XmlElement physicalNameElement = physicalNamesElement.SelectSingleNode(string.Format("PhysicalName[Name='{0}']", name)) as XmlElement;
					if (physicalNameElement != null) {
						this.QualifyPhysicalName(physicalNameElement, name, true);
						isNonUnique = true;
					}
					else {
						// Otherwise the name counts as non-unique only when some entry already
						// holds a qualified form ending in !!name, for example DMM!!Ch1 for Ch1.
						isNonUnique = (this.GetPhysicalNameElementsForName(configStore, name).Length > 0);
					}
					int id = this.GetNextPhysicalNameId(configStore);
					string physicalNameXml = this.generator.GetPhysicalName(id, repCapName, name, isNonUnique);
					// The container's markup is rebuilt from its old markup plus the new fragment,
					// so all existing children are reparsed and replaced by new nodes, and a
					// malformed fragment makes the assignment throw XmlException.
					physicalNamesElement.InnerXml = physicalNamesElement.InnerXml + Environment.NewLine + physicalNameXml;
				}
			}
		}

		/// <summary>
		/// Tries an exact RepCap and Name match first. The fallback matches the name qualified with
		/// the entry's Description attribute ("Description!!name"), and it is reached only when the
		/// first query found nothing.
		/// </summary>
		public void RemovePhysicalNames(XmlDocument configStore, string repCapName, string[] physicalNames) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (repCapName == null) {
				throw new ArgumentNullException("repCapName");
			}
			if (physicalNames == null) {
				throw new ArgumentNullException("physicalNames");
			}
			foreach (string name in physicalNames) {
				// Removing an exact RepCap and Name match leaves all other entries' names
				// untouched.
				XmlElement physicalNameElement = configStore.SelectSingleNode(string.Format("IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/PhysicalNames/PhysicalName[RepCap='{0}' and Name='{1}']", repCapName, name)) as XmlElement;
				if (physicalNameElement != null) {
					physicalNameElement.ParentNode.RemoveChild(physicalNameElement);
				}
				else {
					physicalNameElement = configStore.SelectSingleNode(string.Format("IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/PhysicalNames/PhysicalName[RepCap='{0}' and Name=concat(@Description, '!!', '{1}')]", repCapName, name)) as XmlElement;
					if (physicalNameElement != null) {
						physicalNameElement.ParentNode.RemoveChild(physicalNameElement);
						// When only one qualified entry for this base name remains, it is
						// unqualified: with DMM!!Ch1 and PSU!!Ch1, removing the first renames the
						// second to Ch1.
						XmlElement[] siblings = this.GetPhysicalNameElementsForName(configStore, name);
						if (siblings.Length == 1) {
							this.QualifyPhysicalName(siblings[0], name, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Rewrites all entries of one RepCap that have a Name child and a Description attribute.
		/// Repeating a call changes nothing: qualifying DMM!!Ch1 strips it to Ch1 and rebuilds
		/// DMM!!Ch1, and unqualifying Ch1 leaves Ch1.
		/// </summary>
		public void QualifyOrUnqualifyPhysicalNames(XmlDocument configStore, string repCapName, bool qualify) {
			if (configStore == null) {
				throw new ArgumentNullException("configStore");
			}
			if (repCapName == null) {
				throw new ArgumentNullException("repCapName");
			}
			foreach (XmlElement physicalNameElement in configStore.SelectNodes(string.Format("IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/PhysicalNames/PhysicalName[RepCap='{0}' and Name and @Description]", repCapName))) {
				XmlElement nameElement = physicalNameElement.SelectSingleNode("Name") as XmlElement;
				if (nameElement != null) {
					// QualifyPhysicalName reads a Description child element, so an entry carrying
					// Description only as an attribute is selected here but keeps its name.
					this.QualifyPhysicalName(physicalNameElement, nameElement.InnerText, qualify);
				}
			}
		}

		/// <summary>
		/// The base name is the last non-empty run between '!' characters, so DMM!!Ch1 and Ch1 both
		/// give Ch1. Qualifying prefixes the Description element's text and '!!'; unqualifying
		/// writes the base alone. An empty name, or one made only of '!', leaves no part to take
		/// and Last throws InvalidOperationException. Nothing changes unless both Name and
		/// Description child elements exist.
		/// </summary>
		private void QualifyPhysicalName(XmlElement physicalNameElement, string name, bool qualify) {
			XmlElement nameElement = physicalNameElement.SelectSingleNode("Name") as XmlElement;
			XmlElement descriptionElement = physicalNameElement.SelectSingleNode("Description") as XmlElement;
			if (nameElement != null && descriptionElement != null) {
				string baseName = name.Split(new char[] { '!' }, StringSplitOptions.RemoveEmptyEntries).Last();
				nameElement.InnerText = (qualify ? descriptionElement.InnerText + "!!" + baseName : baseName);
			}
		}

		/// <summary>
		/// Collects every PhysicalName in any RepCap whose Name ends with !!name, so only qualified
		/// forms count; an entry named exactly name is not included. Returns an empty array when
		/// none match.
		/// </summary>
		private XmlElement[] GetPhysicalNameElementsForName(XmlDocument configStore, string name) {
			List<XmlElement> elements = new List<XmlElement>();
			foreach (XmlElement physicalNameElement in configStore.SelectNodes(string.Format("IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/PhysicalNames/PhysicalName"))) {
				XmlElement nameElement = physicalNameElement.SelectSingleNode("Name") as XmlElement;
				if (nameElement != null) {
					if (nameElement.InnerText.EndsWith("!!" + name)) {
						elements.Add(physicalNameElement);
					}
				}
			}
			return elements.ToArray();
		}

		/// <summary>
		/// Finds the PublishedAPI entry by class name, version and Type, then deletes the
		/// PublishedAPIFunctions Function whose ID attribute equals that entry's ID; if either is
		/// absent nothing changes.
		/// </summary>
		private void RemovePublishedApi(XmlDocument configStore, SpecificationInfo instrClass, string prefix) {
			XmlElement publishedApiElement = configStore.SelectSingleNode(string.Format("IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/PublishedAPIs/PublishedAPI[Name='{0}' and MajorVersion='{1}' and MinorVersion='{2}' and Type='{3}']", instrClass.Name, instrClass.Version.Major, instrClass.Version.Minor, prefix)) as XmlElement;
			if (publishedApiElement != null) {
				// The reference carries the same ID text ("p50") as the entry.
				XmlElement objectElement = configStore.SelectSingleNode(string.Format("IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/PublishedAPIFunctions/Function[@ID='{0}']", publishedApiElement.GetAttribute("ID"))) as XmlElement;
				if (objectElement != null) {
					objectElement.ParentNode.RemoveChild(objectElement);
				}
			}
		}

		private void SetPublishedApi(XmlDocument configStore, SpecificationInfo instrClass, string prefix) {
			#region Prepopulate configuration store

			int id;
			// Reusing an existing entry with the same name, version and Type means repeated calls
			// add no second PublishedAPI entry.
			XmlElement publishedApiElement = configStore.SelectSingleNode(string.Format("IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/PublishedAPIs/PublishedAPI[Name='{0}' and MajorVersion='{1}' and MinorVersion='{2}' and Type='{3}']", instrClass.Name, instrClass.Version.Major, instrClass.Version.Minor, prefix)) as XmlElement;
			if (publishedApiElement == null) {
				id = this.GetNextObjectId(configStore);
				XmlElement objectsElement = configStore.SelectSingleNode("IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/PublishedAPIs") as XmlElement;
				if (objectsElement != null) {
					objectsElement.InnerXml += this.generator.GetPublishedApi(id, instrClass.Name, instrClass.Version.Major, instrClass.Version.Minor, prefix);
					// Selected again because the += on InnerXml reparsed the container, so the new
					// entry exists as a node only after that parse.
					publishedApiElement = configStore.SelectSingleNode(string.Format("IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/PublishedAPIs/PublishedAPI[Name='{0}' and MajorVersion='{1}' and MinorVersion='{2}' and Type='{3}']", instrClass.Name, instrClass.Version.Major, instrClass.Version.Minor, prefix)) as XmlElement;
				}
			}
			else {
				string idString = publishedApiElement.GetAttribute("ID");
				// The existing entry's ID text is turned back into the number the reference is
				// built from.
				id = this.GetIdFromIdString(idString);
			}

			#endregion

			#region Prepopulate published API functions

			// Skipped when the PublishedAPIs container is missing, since no entry then exists.
			// Each call that gets this far appends one more reference, even when the entry already
			// existed.
			if (publishedApiElement != null) {
				XmlElement publishedApiReferencesElement = configStore.SelectSingleNode("IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/PublishedAPIFunctions") as XmlElement;
				if (publishedApiReferencesElement != null) {
					publishedApiReferencesElement.InnerXml += this.generator.GetPublishedApiRef(id);
				}
			}
			#endregion
		}

		/// <summary>
		/// Returns one more than the highest PublishedAPI ID, or PublishedApiIndexBase when there
		/// are none, and IDs below the base are never chosen. Gaps are not reused: with p50 and p52
		/// and a base of at most 53, the result is 53.
		/// </summary>
		private int GetNextObjectId(XmlDocument configStore) {
      			int next = ConfigStoreXmlFileGenerator.PublishedApiIndexBase - 1;
			foreach (XmlElement publishedApiElement in configStore.SelectNodes("IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/PublishedAPIs/PublishedAPI")) {
				string idString = publishedApiElement.GetAttribute("ID");
				int id = this.GetIdFromIdString(idString);
				if (id > next) {
					next = id;
				}
			}
			return (next + 1);
		}

		/// <summary>
		/// Uses the same scan for PhysicalName IDs, starting from PhysicalNameIndexBase: with p10
		/// and p11 present and a base of at most 12, the result is 12.
		/// </summary>
		private int GetNextPhysicalNameId(XmlDocument configStore) {
			int next = ConfigStoreXmlFileGenerator.PhysicalNameIndexBase - 1;
			foreach (XmlElement physicalNameElement in configStore.SelectNodes("IVI/Drivers/InstrumentizerDriver/DriverSetup/InstrumentizerDriver/PhysicalNames/PhysicalName")) {
				string idString = physicalNameElement.GetAttribute("ID");
				int id = this.GetIdFromIdString(idString);
				if (id > next) {
					next = id;
				}
			}
			return (next + 1);
		}

		/// <summary>
		/// Drops the first character and parses the rest as a decimal int, so p50 gives 50. A
		/// missing ID attribute gives an empty string from GetAttribute, which makes Substring
		/// throw, and a non-numeric tail makes int.Parse throw FormatException.
		/// </summary>
		private int GetIdFromIdString(string idString) {
			return int.Parse(idString.Substring(1));
		}
	}
}
