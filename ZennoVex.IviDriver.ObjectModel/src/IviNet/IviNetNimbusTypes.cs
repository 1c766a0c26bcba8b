using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
   #region NimbusClassLibraryTypes

   /// <summary>
   /// Provides properties that return the <b>IviNetType</b> instances that represent the public
   /// classes defined in the Nimbus class library assembly.
   /// </summary>
   public class NimbusClassLibraryTypes
   {
      #region Private Fields

      /// <summary>
      /// Every property of this class resolves its type through this cache on each read, so the
      /// class holds no type instances of its own.
      /// </summary>
      private IviNetTypeCache m_typeCache;

      #endregion


      #region Constructors

      /// <summary>
      /// Internal so that only code in this assembly can create the set and choose which type cache
      /// it reads from.
      /// </summary>
      internal NimbusClassLibraryTypes(IviNetTypeCache typeCache)
      {
         // The cache is stored as given; a null cache only fails later, when a property is read.
         m_typeCache = typeCache;
      }

      #endregion


      #region Public Properties

      /// <summary>
      /// Get the <b>IviNetType</b> that represents the <b>Driver</b> class defined in the Nimbus
      /// class library assembly.
      /// </summary>
      public IviNetClass Driver
      {
         // The direct cast throws if the cache returns a type that is not a class under this name,
         // and passes a null result through unchanged.
         get { return (IviNetClass) m_typeCache.LookupType("ZennoVex.IviDriver.NimbusClassLibrary.Driver"); }
      }

      /// <summary>
      /// Get the <b>IviNetType</b> that represents the <b>Driver</b> node class defined in the
      /// Nimbus class library assembly.
      /// </summary>
      public IviNetClass DriverNode
      {
         get { return (IviNetClass) m_typeCache.LookupType("ZennoVex.IviDriver.NimbusClassLibrary.DriverNode"); }
      }

      /// <summary>
      /// Get the <b>IviNetType</b> that represents the <b>ICacheEquatable</b> interface defined
      /// in the Nimbus class library assembly.
      /// </summary>
      public IviNetInterface ICacheEquatable
      {
         // The cast to IviNetInterface requires the cached entry for this name to be an interface;
         // a class entry would throw an invalid cast exception.
         get { return (IviNetInterface) m_typeCache.LookupType("ZennoVex.IviDriver.NimbusClassLibrary.ICacheEquatable"); }
      }

      /// <summary>
      /// Get the <b>IviNetType</b> that represents the <b>IDriverNode</b> interface defined in
      /// the Nimbus class library assembly.
      /// </summary>
      public IviNetInterface IDriverNode
      {
         get { return (IviNetInterface) m_typeCache.LookupType("ZennoVex.IviDriver.NimbusClassLibrary.IDriverNode"); }
      }

      /// <summary>
      /// Get the <b>IviNetType</b> that represents the <b>RepCap</b> class defined in the Nimbus
      /// class library assembly.
      /// </summary>
      public IviNetClass RepCap
      {
         get { return (IviNetClass) m_typeCache.LookupType("ZennoVex.IviDriver.NimbusClassLibrary.RepCap"); }
      }

      /// <summary>
      /// Get the <b>IviNetType</b> that represents the <b>RepCap</b> collection base class
      /// defined in the Nimbus class library assembly.
      /// </summary>
      public IviNetClass RepCapCollection
      {
         get { return (IviNetClass) m_typeCache.LookupType("ZennoVex.IviDriver.NimbusClassLibrary.RepCapCollection"); }
      }

      /// <summary>
      /// Get the <b>IviNetType</b> that represents the <b>RepCap</b> collection generic base
      /// class defined in the Nimbus class library assembly.
      /// </summary>
      public IviNetClass RepCapCollectionT
      {
         // The backtick and 1 are the reflection naming form for a generic type with one type
         // parameter, so the lookup needs this exact form and not the C# syntax with angle
         // brackets.
         get { return (IviNetClass) m_typeCache.LookupType("ZennoVex.IviDriver.NimbusClassLibrary.RepCapCollection`1"); }
      }

      #endregion
   }

   #endregion


   #region IviNetSimulatableTypeNames

   /// <summary>
   /// Provides <b>String</b> properties that provide names of IVI.NET types
   /// that should be replaced with special simulation types when a driver is in simulation mode.
   /// </summary>
   [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Simulatable")]
   public static class IviNetSimulatableTypeNames
   {
      #region Public Properties

      /// <summary>
      /// Lists every simulatable type name in this class. It is filled once by the static
      /// constructor and is read-only from outside through the private setter.
      /// </summary>
      public static IList<string> All
      {
         // The list is exposed as IList, so callers can still add or remove entries, and any
         // change is seen by every later reader of All.
         get;
         private set;
      }

      /// <summary>
      /// A static constructor runs before the first access to any member of the class, so All is
      /// never null when read.
      /// </summary>
      static IviNetSimulatableTypeNames()
      {
         // Each Add calls the matching name property below; these are plain string getters, so
         // filling the list here depends on no other static state.
         var allList = new List<string>();

         // The entries are added in alphabetical order. A new name property must also be added
         // here, or it will be missing from All.
         allList.Add(Band);
         allList.Add(Boolean);
         allList.Add(Byte);
         allList.Add(Char);
         allList.Add(DateTime);
         allList.Add(Decimal);
         allList.Add(Double);
         allList.Add(ErrorQueryResult);
         allList.Add(FrequencyGain);
         allList.Add(FrequencyPower);
         allList.Add(Guid);
         allList.Add(Int16);
         allList.Add(Int32);
         allList.Add(Int64);
         allList.Add(IntPtr);
         allList.Add(LockManager);
         allList.Add(MarkerInfo);
         allList.Add(MinMaxWaveform);
         allList.Add(PrecisionDateTime);
         allList.Add(PrecisionTimeSpan);
         allList.Add(SByte);
         allList.Add(SelfTestResult);
         allList.Add(Single);
         allList.Add(Spectrum);
         allList.Add(String);
         allList.Add(TimeSpan);
         allList.Add(UInt16);
         allList.Add(UInt32);
         allList.Add(UInt64);
         allList.Add(UIntPtr);
         allList.Add(Waveform);

         // Assigned only after every name has been added, so All never exposes a list that is only
         // partly filled.
         All = allList;
      }

      #endregion


      #region Type Name Constants

      /// <summary>
      /// The full type name of the <b>Band</b> class defined in the Nimbus class library
      /// assembly.
      /// </summary>
      public static string Band
      {
         // The simulatable types defined in the class library all sit under its Types namespace,
         // unlike the driver base types above.
         get { return "ZennoVex.IviDriver.NimbusClassLibrary.Types.Band"; }
      }

      /// <summary>
      /// The full name of the <b>Boolean</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string Boolean
      {
         // The built-in value types are given by their full System names, not by C# keywords such
         // as bool, so they match names produced by reflection.
         get { return "System.Boolean"; }
      }

      /// <summary>
      /// The full name of the <b>Byte</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string Byte
      {
         get { return "System.Byte"; }
      }

      /// <summary>
      /// The full name of the <b>Char</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string Char
      {
         get { return "System.Char"; }
      }

      /// <summary>
      /// The full name of the <b>DateTime</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string DateTime
      {
         get { return "System.DateTime"; }
      }

      /// <summary>
      /// The full name of the <b>Decimal</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string Decimal
      {
         get { return "System.Decimal"; }
      }

      /// <summary>
      /// The full name of the <b>Double</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string Double
      {
         get { return "System.Double"; }
      }

      /// <summary>
      /// The full name of the <b>ErrorQueryResult</b> structure defined in the Nimbus class
      /// library assembly.
      /// </summary>
      public static string ErrorQueryResult
      {
         get { return "ZennoVex.IviDriver.NimbusClassLibrary.Types.ErrorQueryResult"; }
      }

      /// <summary>
      /// The full name of the <b>FrequencyGain</b> structure defined in the Nimbus class library
      /// assembly.
      /// </summary>
      public static string FrequencyGain
      {
         get { return "ZennoVex.IviDriver.NimbusClassLibrary.Types.FrequencyGain"; }
      }

      /// <summary>
      /// The full name of the <b>FrequencyPower</b> structure defined in the Nimbus class
      /// library assembly.
      /// </summary>
      public static string FrequencyPower
      {
         get { return "ZennoVex.IviDriver.NimbusClassLibrary.Types.FrequencyPower"; }
      }

      /// <summary>
      /// The full name of the <b>Guid</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string Guid
      {
         get { return "System.Guid"; }
      }

      /// <summary>
      /// The full name of the <b>Int16</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string Int16
      {
         get { return "System.Int16"; }
      }

      /// <summary>
      /// The full name of the <b>Int32</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string Int32
      {
         get { return "System.Int32"; }
      }

      /// <summary>
      /// The full name of the <b>Int64</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string Int64
      {
         get { return "System.Int64"; }
      }

      /// <summary>
      /// The full name of the <b>IntPtr</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string IntPtr
      {
         get { return "System.IntPtr"; }
      }

      /// <summary>
      /// The full name of the <b>LockManager</b> class defined in the Nimbus class library
      /// assembly.
      /// </summary>
      public static string LockManager
      {
         get { return "ZennoVex.IviDriver.NimbusClassLibrary.Types.LockManager"; }
      }

      /// <summary>
      /// The full name of the <b>MarkerInfo</b> class defined in the Nimbus class library
      /// assembly.
      /// </summary>
      public static string MarkerInfo
      {
         get { return "ZennoVex.IviDriver.NimbusClassLibrary.Types.MarkerInfo"; }
      }

      /// <summary>
      /// The full name of the <b>MinMaxWaveform</b> class defined in the Nimbus class library
      /// assembly.
      /// </summary>
      public static string MinMaxWaveform
      {
         get { return "ZennoVex.IviDriver.NimbusClassLibrary.Types.MinMaxWaveform"; }
      }

      /// <summary>
      /// The full name of the <b>PrecisionDateTime</b> structure defined in the Nimbus class
      /// library assembly.
      /// </summary>
      public static string PrecisionDateTime
      {
         get { return "ZennoVex.IviDriver.NimbusClassLibrary.Types.PrecisionDateTime"; }
      }

      /// <summary>
      /// The full name of the <b>PrecisionTimeSpan</b> structure defined in the Nimbus class
      /// library assembly.
      /// </summary>
      public static string PrecisionTimeSpan
      {
         get { return "ZennoVex.IviDriver.NimbusClassLibrary.Types.PrecisionTimeSpan"; }
      }

      /// <summary>
      /// The full name of the <b>SByte</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string SByte
      {
         get { return "System.SByte"; }
      }

      /// <summary>
      /// The full name of the <b>SelfTestResult</b> structure defined in the Nimbus class
      /// library assembly.
      /// </summary>
      public static string SelfTestResult
      {
         get { return "ZennoVex.IviDriver.NimbusClassLibrary.Types.SelfTestResult"; }
      }

      /// <summary>
      /// The full name of the <b>Single</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string Single
      {
         get { return "System.Single"; }
      }

      /// <summary>
      /// The full name of the <b>Spectrum</b> class defined in the Nimbus class library
      /// assembly.
      /// </summary>
      public static string Spectrum
      {
         get { return "ZennoVex.IviDriver.NimbusClassLibrary.Types.Spectrum"; }
      }

      /// <summary>
      /// The full name of the <b>String</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string String
      {
         // String is a reference type but is still listed, so simulation covers string values
         // along with the primitive value types.
         get { return "System.String"; }
      }

      /// <summary>
      /// The full name of the <b>TimeSpan</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string TimeSpan
      {
         get { return "System.TimeSpan"; }
      }

      /// <summary>
      /// The full name of the <b>UInt16</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string UInt16
      {
         get { return "System.UInt16"; }
      }

      /// <summary>
      /// The full name of the <b>UInt32</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string UInt32
      {
         get { return "System.UInt32"; }
      }

      /// <summary>
      /// The full name of the <b>UInt64</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string UInt64
      {
         get { return "System.UInt64"; }
      }

      /// <summary>
      /// The full name of the <b>UIntPtr</b> type defined in the <b>mscorlib</b> assembly.
      /// </summary>
      public static string UIntPtr
      {
         get { return "System.UIntPtr"; }
      }

      /// <summary>
      /// The full name of the <b>Waveform</b> class defined in the Nimbus class library
      /// assembly.
      /// </summary>
      public static string Waveform
      {
         get { return "ZennoVex.IviDriver.NimbusClassLibrary.Types.Waveform"; }
      }

      #endregion
   }

   #endregion
}
