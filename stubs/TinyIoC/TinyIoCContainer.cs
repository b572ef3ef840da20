// Stand-in for the outside library TinyIoC, written from its callers: one process-wide container
// that maps a registered type to the single instance handed to Register.
using System;
using System.Collections.Generic;

namespace TinyIoC
{
    public sealed class TinyIoCContainer
    {
        private static readonly TinyIoCContainer mCurrent = new TinyIoCContainer();
        private readonly Dictionary<Type, object> mInstances = new Dictionary<Type, object>();

        public static TinyIoCContainer Current
        {
            get { return mCurrent; }
        }

        /// <summary>Registers the instance as the one answer for RegisterType; a later Register replaces it.</summary>
        public void Register<RegisterType, RegisterImplementation>(RegisterImplementation instance)
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            if (instance == null) throw new ArgumentNullException(nameof(instance));
            lock (mInstances) mInstances[typeof(RegisterType)] = instance;
        }

        /// <summary>Returns the registered instance; an unregistered type fails as TinyIoC does.</summary>
        public ResolveType Resolve<ResolveType>() where ResolveType : class
        {
            lock (mInstances)
            {
                if (mInstances.TryGetValue(typeof(ResolveType), out var instance)) return (ResolveType)instance;
            }
            throw new TinyIoCResolutionException(typeof(ResolveType));
        }
    }

    public class TinyIoCResolutionException : Exception
    {
        public TinyIoCResolutionException(Type type) : base("Unable to resolve type: " + type.FullName)
        {
        }
    }
}
