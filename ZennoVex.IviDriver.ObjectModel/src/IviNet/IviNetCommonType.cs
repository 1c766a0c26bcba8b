namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Provides convenient access to a few frequently used .NET types
    /// among imported types in the .NET object model.
    /// </summary>
    public static class IviNetCommonType
    {
        /// <summary>
        /// Each type is imported on first use only, so touching this class does not load every type
        /// up front.
        /// </summary>
        private static Lazy<IviNetClass> exception;
        private static Lazy<IviNetClass> multiCastDelegate;
        private static Lazy<IviNetInterface> disposable;
        private static Lazy<IviNetInterface> enumerable;
        private static Lazy<IviNetInterface> enumerableT;
        private static Lazy<IviNetInterface> serviceProvider;

        static IviNetCommonType()
        {
            // Fields are filled once when the class is first used; Reset can refill them later.
            Reset();
        }

        /// <summary>
        /// New Lazy objects throw away earlier results, so the next read imports the type again,
        /// which is needed once the type cache itself has been cleared.
        /// </summary>
        internal static void Reset()
        {
            exception = new Lazy<IviNetClass>(
                () => (IviNetClass)IviNetTypeCache.GetOrCreateImportedType(typeof(Exception), true));
            multiCastDelegate = new Lazy<IviNetClass>(
                () => (IviNetClass)IviNetTypeCache.GetOrCreateImportedType(typeof(MulticastDelegate), true));
            disposable =
                new Lazy<IviNetInterface>(
                    () => (IviNetInterface)IviNetTypeCache.GetOrCreateImportedType(typeof(IDisposable), true));
            enumerable = new Lazy<IviNetInterface>(
                () =>
                (IviNetInterface)IviNetTypeCache.GetOrCreateImportedType(typeof(System.Collections.IEnumerable), true));
            // The open generic definition is imported, not a closed type such as IEnumerable of
            // string.
            enumerableT = new Lazy<IviNetInterface>(
                () => (IviNetInterface)IviNetTypeCache.GetOrCreateImportedType(typeof(System.Collections.Generic.IEnumerable<>), true));
            serviceProvider =
                new Lazy<IviNetInterface>(
                    () => (IviNetInterface)IviNetTypeCache.GetOrCreateImportedType(typeof(IServiceProvider), true));
        }

        /// <summary>
        /// Gets an object that represents <see cref="Exception"/>.
        /// </summary>
        public static IviNetClass Exception
        {
            get
            {
                // The first read runs the import; a failed import rethrows on every later read of
                // this Lazy until Reset.
                return exception.Value;
            }
        }

        /// <summary>
        /// Gets an object that represents <see cref="IDisposable"/>.
        /// </summary>
        public static IviNetInterface IDisposable
        {
            get
            {
                return disposable.Value;
            }
        }

        /// <summary>
        /// Gets an object that represents <see cref="System.Collections.IEnumerable"/>.
        /// </summary>
        public static IviNetInterface IEnumerable
        {
            get
            {
                return enumerable.Value;
            }
        }

        /// <summary>
        /// Gets an object that represents <see cref="System.Collections.Generic.IEnumerable{T}"/>.
        /// </summary>
        public static IviNetInterface IEnumerableT
        {
            get
            {
                return enumerableT.Value;
            }
        }

        /// <summary>
        /// Gets an object that represents <see cref="IServiceProvider"/>.
        /// </summary>
        public static IviNetInterface IServiceProvider
        {
            get
            {
                return serviceProvider.Value;
            }
        }

        /// <summary>
        /// Gets an object that represents <see cref="MulticastDelegate"/>.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "MultiCast")]
        public static IviNetClass MultiCastDelegate
        {
            get
            {
                return multiCastDelegate.Value;
            }
        }
    }
}
