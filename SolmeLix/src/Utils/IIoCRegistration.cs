/*
 * Describes one IoC container entry: whether it holds an instance, getting that instance untyped
 * or typed with a createNew flag, destroying it, and its type name.
 */
using System;

namespace SolmeLix.Utils
{
    internal interface IIoCRegistration
    {
        bool HasInstance { get; }

        object GetInstance(IPortableIoC ioc, bool createNew);

        bool DestroyInstance();

        string Type { get; }
    }

    internal interface IIoCRegistration<T>: IIoCRegistration
    {
        T GetTypedInstance(IPortableIoC ioc, bool createNew);
    }
}
