/*
 * Container contract keyed by type plus an optional label. It registers a factory, then resolves,
 * checks or tries to resolve, with a createNew flag on some overloads, and can unregister or
 * destroy an entry.
 */
using System;

namespace SolmeLix.Utils
{
    public interface IPortableIoC
    {
        void Register<T>(Func<IPortableIoC, T> creation, string label = "");
        
        T Resolve<T>(string label = "");
        
        T Resolve<T>(bool createNew, string label = "");
        
        bool CanResolve<T>(string label = "");
        
        bool TryResolve<T>(out T instance, string label = "");
        
        bool TryResolve<T>(out T instance, bool createNew, string label = "");
        
        bool Unregister<T>(string label = "");
        
        bool Destroy<T>(string label = "");
    }
}
