/*
 * Exposes a fixed set of well-known types as typed properties, each resolved by name through one
 * shared IviNetTypeCache. No property stores its result: every get makes a fresh LookupType call
 * and casts the returned object to the expected kind. The cache decides what each name maps to,
 * and this class only narrows the type.
 */
namespace ZennoVex.Nimbus.IviNet
{
    public class IviNetInherentTypes
    {
        /// <summary>
        /// Internal, so instances come only from code in this assembly; a null cache is stored as
        /// given and fails only when a property is first read.
        /// </summary>
        internal IviNetInherentTypes(IviNetTypeCache typeCache)
        {
            this._typeCache = typeCache;
        }

        /// <summary>
        /// The only source for every lookup below; it is set once, in the constructor.
        /// </summary>
        private IviNetTypeCache _typeCache;


        public IviNetEnum Auto
        {
            // The explicit cast throws InvalidCastException if the cache returns an object of
            // another kind under this name, while a null result passes through as null.
            get { return (IviNetEnum) _typeCache.LookupType(IviNetTypeCache.AutoName); }
        }

        public IviNetStruct Band
        {
            // Struct-valued entries like this one are cast to IviNetStruct, and the same cast rule
            // as for Auto applies.
            get { return (IviNetStruct) _typeCache.LookupType(IviNetTypeCache.BandName); }
        }

        public IviNetStruct ErrorQueryResult
        {
            get { return (IviNetStruct) _typeCache.LookupType(IviNetTypeCache.ErrorQueryResultName); }
        }

        public IviNetStruct FrequencyGain
        {
            get { return (IviNetStruct) _typeCache.LookupType(IviNetTypeCache.FrequencyGainName); }
        }

        public IviNetStruct FrequencyPower
        {
            get { return (IviNetStruct) _typeCache.LookupType(IviNetTypeCache.FrequencyPowerName); }
        }

        public IviNetInterface IIviComponentIdentity
        {
            // Interface entries, including the IIvi ones and IMemorySpectrum, IMemoryWaveform,
            // ISpectrum and IWaveform, are each cast to IviNetInterface.
            get { return (IviNetInterface) _typeCache.LookupType(IviNetTypeCache.IIviComponentIdentityName); }
        }

        public IviNetInterface IIviDriver
        {
            get { return (IviNetInterface) _typeCache.LookupType(IviNetTypeCache.IIviDriverName); }
        }

        public IviNetInterface IIviDriverIdentity
        {
            get { return (IviNetInterface) _typeCache.LookupType(IviNetTypeCache.IIviDriverIdentityName); }
        }

        public IviNetInterface IIviDriverOperation
        {
            get { return (IviNetInterface) _typeCache.LookupType(IviNetTypeCache.IIviDriverOperationName); }
        }

        public IviNetInterface IIviDriverUtility
        {
            get { return (IviNetInterface) _typeCache.LookupType(IviNetTypeCache.IIviDriverUtilityName); }
        }

        public IviNetInterface IIviRepeatedCapabilityCollection
        {
            get { return (IviNetInterface) _typeCache.LookupType(IviNetTypeCache.IIviRepeatedCapabilityCollectionName); }
        }

        public IviNetInterface IIviRepeatedCapabilityIdentification
        {
            get { return (IviNetInterface) _typeCache.LookupType(IviNetTypeCache.IIviRepeatedCapabilityIdentificationName); }
        }

        public IviNetInterface IMemorySpectrum
        {
            get { return (IviNetInterface) _typeCache.LookupType(IviNetTypeCache.IMemorySpectrumName); }
        }

        public IviNetInterface IMemoryWaveform
        {
            get { return (IviNetInterface) _typeCache.LookupType(IviNetTypeCache.IMemoryWaveformName); }
        }

        public IviNetException IOTimeoutException
        {
            // The result here is cast to IviNetException, and this is the only property that uses
            // that kind.
            get { return (IviNetException) _typeCache.LookupType(IviNetTypeCache.IOTimeoutException); }
        }

        public IviNetInterface ISpectrum
        {
            get { return (IviNetInterface) _typeCache.LookupType(IviNetTypeCache.ISpectrumName); }
        }

        public IviNetInterface IWaveform
        {
            get { return (IviNetInterface) _typeCache.LookupType(IviNetTypeCache.IWaveformName); }
        }

        public IviNetClass LockManager
        {
            // Class entries (LockManager, MinMaxWaveform, Spectrum, Waveform) are cast to
            // IviNetClass.
            get { return (IviNetClass) _typeCache.LookupType(IviNetTypeCache.LockManagerName); }
        }

        public IviNetEnum LockType
        {
            // Enum entries (Auto, LockType and Slope) are cast to IviNetEnum.
            get { return (IviNetEnum) _typeCache.LookupType(IviNetTypeCache.LockTypeName); }
        }

        public IviNetStruct MarkerInfo
        {
            get { return (IviNetStruct) _typeCache.LookupType(IviNetTypeCache.MarkerInfoName); }
        }

        public IviNetClass MinMaxWaveform
        {
            get { return (IviNetClass) _typeCache.LookupType(IviNetTypeCache.MinMaxWaveformName); }
        }

        public IviNetStruct PrecisionDateTime
        {
            get { return (IviNetStruct) _typeCache.LookupType(IviNetTypeCache.PrecisionDateTimeName); }
        }

        public IviNetStruct PrecisionTimeSpan
        {
            get { return (IviNetStruct) _typeCache.LookupType(IviNetTypeCache.PrecisionTimeSpanName); }
        }

        public IviNetStruct SelfTestResult
        {
            get { return (IviNetStruct) _typeCache.LookupType(IviNetTypeCache.SelfTestResultName); }
        }

        public IviNetEnum Slope
        {
            get { return (IviNetEnum) _typeCache.LookupType(IviNetTypeCache.SlopeName); }
        }

        public IviNetClass Spectrum
        {
            get { return (IviNetClass) _typeCache.LookupType(IviNetTypeCache.SpectrumName); }
        }

        public IviNetClass Waveform
        {
            // Each read repeats the lookup, so a caller that reads a property in a loop pays for
            // one LookupType call per read.
            get { return (IviNetClass) _typeCache.LookupType(IviNetTypeCache.WaveformName); }
        }
    }
}
