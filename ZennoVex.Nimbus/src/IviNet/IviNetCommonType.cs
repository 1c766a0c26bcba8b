#region Using directives

using System;

#endregion

namespace ZennoVex.Nimbus.IviNet
{
	/// <summary>
	/// Provides common <see cref="IviNetType"/> objects.
	/// </summary>
	public static class IviNetCommonType
	{
		/// <summary>
		/// Each type model is built on first access through the type cache, not when the class
		/// loads.
		/// </summary>
		private static Lazy<IviNetClass> exception;
		private static Lazy<IviNetClass> multiCastDelegate;
		private static Lazy<IviNetInterface> iDisposable;
		private static Lazy<IviNetInterface> iEnumerable;
		private static Lazy<IviNetInterface> iEnumerableT;
		private static Lazy<IviNetInterface> iServiceProvider;
		private static Lazy<IviNetStruct> timeSpan;

		static IviNetCommonType()
		{
			Initialize();
		}

		/// <summary>
		/// This is internal and replaces every Lazy, so values already built are discarded and the
		/// next access imports them again.
		/// </summary>
		internal static void Initialize()
		{
			// The cast fails with InvalidCastException if the cache returns a different kind of
			// model for the imported type.
			exception = new Lazy<IviNetClass>(() => (IviNetClass)IviNetTypeCache.GetImportedType(typeof(System.Exception), true));
			multiCastDelegate = new Lazy<IviNetClass>(() => (IviNetClass)IviNetTypeCache.GetImportedType(typeof(System.MulticastDelegate), true));
			iDisposable = new Lazy<IviNetInterface>(() => (IviNetInterface)IviNetTypeCache.GetImportedType(typeof(System.IDisposable), true));
			iEnumerable = new Lazy<IviNetInterface>(() => (IviNetInterface)IviNetTypeCache.GetImportedType(typeof(System.Collections.IEnumerable), true));
			// The open generic IEnumerable<> is imported here, not a constructed type.
			iEnumerableT = new Lazy<IviNetInterface>(() => (IviNetInterface)IviNetTypeCache.GetImportedType(typeof(System.Collections.Generic.IEnumerable<>), true));
			iServiceProvider = new Lazy<IviNetInterface>(() => (IviNetInterface)IviNetTypeCache.GetImportedType(typeof(System.IServiceProvider), true));
			timeSpan = new Lazy<IviNetStruct>(() => (IviNetStruct)IviNetTypeCache.GetImportedType(typeof(System.TimeSpan), true));
		}

		/// <summary>
		/// Gets a <see cref="IviNetClass"/> object that represents the
		/// <see cref="System.Exception"/> class.
		/// </summary>
		public static IviNetClass Exception
		{
			get { return exception.Value; }
		}

		/// <summary>
		/// Gets a <see cref="IviNetClass"/> object that represents the
		/// <see cref="System.MulticastDelegate"/> class.
		/// </summary>
		public static IviNetClass MultiCastDelegate
		{
			get { return multiCastDelegate.Value; }
		}

		/// <summary>
		/// Gets a <see cref="IviNetInterface"/> object that represents the
		/// <see cref="System.IDisposable"/> interface.
		/// </summary>
		public static IviNetInterface IDisposable
		{
			get { return iDisposable.Value; }
		}

		/// <summary>
		/// Gets a <see cref="IviNetInterface"/> object that represents the
		/// <see cref="System.Collections.IEnumerable"/> interface.
		/// </summary>
		public static IviNetInterface IEnumerable
		{
			get { return iEnumerable.Value; }
		}

		/// <summary>
		/// Gets a <see cref="IviNetInterface"/> object that represents the
		/// <see cref="System.Collections.Generic.IEnumerable{T}"/> interface.
		/// </summary>
		public static IviNetInterface IEnumerableT
		{
			get { return iEnumerableT.Value; }
		}

		/// <summary>
		/// Gets a <see cref="IviNetInterface"/> object that represents the
		/// <see cref="System.IServiceProvider"/> interface.
		/// </summary>
		public static IviNetInterface IServiceProvider
		{
			get { return iServiceProvider.Value; }
		}

		/// <summary>
		/// Gets a <see cref="IviNetStruct"/> object that represents the
		/// <see cref="System.TimeSpan"/> structure.
		/// </summary>
		public static IviNetStruct TimeSpan
		{
			get { return timeSpan.Value; }
		}
	}
}
