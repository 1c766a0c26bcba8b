using System;
using System.Linq;

namespace ZennoVex.Nimbus.IviNet
{
	/// <summary>
	/// Allows checked, static access to types from the Nimbus special class library.
	/// </summary>
	public class NimbusClassLibraryTypes
	{
		#region Properties

		/// <summary>
		/// Each property below looks up its type in this cache on every access; nothing is cached
		/// in this class.
		/// </summary>
		private IviNetTypeCache TypeCache
		{
			get;
			set;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// The cache is stored without a null check; a null cache fails only when a type property
		/// is read.
		/// </summary>
		internal NimbusClassLibraryTypes(IviNetTypeCache typeCache)
		{
			this.TypeCache = typeCache;
		}

		#endregion

		#region Types

		/// <summary>
		/// Gets the IviDriver.Driver type.
		/// </summary>
		public IviNetClass Driver
		{
			get
			{
				// The direct cast throws InvalidCastException if the cache returns a type of
				// another kind under this name. The same holds for every property below.
				return (IviNetClass)this.TypeCache.LookupType(
					ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Driver);
			}
		}

		/// <summary>
		/// Gets the IviDriver.DriverNode type.
		/// </summary>
		public IviNetClass DriverNode
		{
			get
			{
				return (IviNetClass)this.TypeCache.LookupType(
					ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.DriverNode);
			}
		}

		/// <summary>
		/// Gets the IviDriver.ICachedEquatable type.
		/// </summary>
		public IviNetInterface ICacheEquatable
		{
			get
			{
				// The property is named ICacheEquatable, but it looks up the generic
				// ICacheEquatableT name.
				return (IviNetInterface)this.TypeCache.LookupType(
					ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.ICacheEquatableT);
			}
		}

		/// <summary>
		/// Gets the IviDriver.IDriverNode type.
		/// </summary>
		public IviNetInterface IDriverNode
		{
			get
			{
				return (IviNetInterface)this.TypeCache.LookupType(
					ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.IDriverNode);
			}
		}

		/// <summary>
		/// Gets the IviDriver.RepCap type.
		/// </summary>
		public IviNetClass RepCap
		{
			get
			{
				return (IviNetClass)this.TypeCache.LookupType(
					ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.RepCap);
			}
		}

		/// <summary>
		/// Gets the IviDriver.RepCapCollection type.
		/// </summary>
		public IviNetClass RepCapCollection
		{
			get
			{
				return (IviNetClass)this.TypeCache.LookupType(
					ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.RepCapCollection);
			}
		}

		/// <summary>
		/// Gets the IviDriver.RepCapCollectionT type.
		/// </summary>
		public IviNetClass RepCapCollectionT
		{
			get
			{
				return (IviNetClass)this.TypeCache.LookupType(
					ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.RepCapCollectionT);
			}
		}

		#endregion
	}

	/// <summary>
	/// Contains names of simulatable types.
	/// </summary>
	public static class IviNetSimulatableTypeNames
	{
		#region Properties

		/// <summary>
		/// Gets all of the simulatable type names.
		/// </summary>
		public static System.Collections.Generic.IList<string> All
		{
			// The list is filled once by the static constructor and is mutable, so any caller can
			// change it for the whole process.
			get;
			private set;
		}

		#endregion Properties

		#region Types

		/// <summary>
		/// Gets the string simulatable type name of the IviDriver.Band enumeration.
		/// </summary>
		public static string Band
		{
			// Each property returns the same string that the static constructor puts into All; a
			// new name needs both a property and an entry in the list.
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Band; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.Boolean structure.
		/// </summary>
		public static string Boolean
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Boolean; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.Byte structure.
		/// </summary>
		public static string Byte
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Byte; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.Char structure.
		/// </summary>
		public static string Char
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Char; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.DateTime structure.
		/// </summary>
		public static string DateTime
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.DateTime; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.Decimal structure.
		/// </summary>
		public static string Decimal
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Decimal; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.Double structure.
		/// </summary>
		public static string Double
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Double; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the IviDriver.ErrorQueryResult structure.
		/// </summary>
		public static string ErrorQueryResult
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.ErrorQueryResult; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the IviDriver.FrequencyGain structure.
		/// </summary>
		public static string FrequencyGain
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.FrequencyGain; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the IviDriver.FrequencyPower structure.
		/// </summary>
		public static string FrequencyPower
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.FrequencyPower; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.Guid structure.
		/// </summary>
		public static string Guid
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Guid; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.Int16 structure.
		/// </summary>
		public static string Int16
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Int16; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.Int32 structure.
		/// </summary>
		public static string Int32
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Int32; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.Int64 structure.
		/// </summary>
		public static string Int64
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Int64; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.IntPtr structure.
		/// </summary>
		public static string IntPtr
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.IntPtr; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the IviDriver.LockManager structure.
		/// </summary>
		public static string LockManager
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.LockManager; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the IviDriver.MarkerInfo structure.
		/// </summary>
		public static string MarkerInfo
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.MarkerInfo; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the IviDriver.MinMaxWaveform structure.
		/// </summary>
		public static string MinMaxWaveform
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.MinMaxWaveform; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the IviDriver.PrecisionDateTime structure.
		/// </summary>
		public static string PrecisionDateTime
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.PrecisionDateTime; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the IviDriver.PrecisionTimeSpan structure.
		/// </summary>
		public static string PrecisionTimeSpan
		{
			// IviNetInstrumentCommandParser matches PrecisionTimeSpan by this name, so changing it
			// changes which types are supported for commands.
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.PrecisionTimeSpan; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.SByte structure.
		/// </summary>
		public static string SByte
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.SByte; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the IviDriver.SelfTestResult structure.
		/// </summary>
		public static string SelfTestResult
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.SelfTestResult; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.Single structure.
		/// </summary>
		public static string Single
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Single; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the IviDriver.Spectrum structure.
		/// </summary>
		public static string Spectrum
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Spectrum; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.String class.
		/// </summary>
		public static string String
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.String; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.TimeSpan structure.
		/// </summary>
		public static string TimeSpan
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.TimeSpan; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.UInt16 structure.
		/// </summary>
		public static string UInt16
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.UInt16; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.UInt32 structure.
		/// </summary>
		public static string UInt32
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.UInt32; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.UInt64 structure.
		/// </summary>
		public static string UInt64
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.UInt64; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the System.UIntPtr structure.
		/// </summary>
		public static string UIntPtr
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.UIntPtr; }
		}

		/// <summary>
		/// Gets the string simulatable type name of the IviDriver.Waveform structure.
		/// </summary>
		public static string Waveform
		{
			get { return ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Waveform; }
		}

		#endregion

		#region Static Construction

		static IviNetSimulatableTypeNames()
		{
			// The entries are in alphabetical order, matching the properties above. A List keeps
			// this order and does not remove duplicates.
			IviNetSimulatableTypeNames.All = new System.Collections.Generic.List<string>()
			{
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Band,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Boolean,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Byte,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Char,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.DateTime,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Decimal,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Double,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.ErrorQueryResult,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.FrequencyGain,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.FrequencyPower,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Guid,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Int16,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Int32,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Int64,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.IntPtr,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.LockManager,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.MarkerInfo,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.MinMaxWaveform,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.PrecisionDateTime,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.PrecisionTimeSpan,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.SByte,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.SelfTestResult,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Single,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Spectrum,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.String,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.TimeSpan,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.UInt16,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.UInt32,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.UInt64,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.UIntPtr,
				ZennoVex.Nimbus.IviNet.ClassLibrary.NamespaceQualifiedNames.Waveform,
			};
		}

		#endregion Static Construction
	}
}
