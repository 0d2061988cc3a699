using System;
using System.Collections.Generic;

namespace SolmeLix.Utils
{
    /// <summary>
    /// Process-wide container. A registration is keyed by its type and label; Resolve creates the
    /// instance once and hands out that same instance until it is destroyed or unregistered.
    /// </summary>
    public class PortableIoc : IPortableIoC
    {
        /// <summary>
        /// One shared container for the whole process; separate PortableIoc objects keep separate
        /// registrations.
        /// </summary>
        public static PortableIoc Instance { get; } = new PortableIoc();

        readonly Dictionary<Tuple<Type, string>, IIoCRegistration> mRegistrations =
            new Dictionary<Tuple<Type, string>, IIoCRegistration>();

        static Tuple<Type, string> Key<T>(string label)
        {
            // A null label becomes the empty string, so null and "" name the same registration.
            // The type is part of the key, so one label can serve several types.
            return Tuple.Create(typeof(T), label ?? "");
        }

        /// <summary>
        /// A second registration under the same type and label replaces the first.
        /// </summary>
        public void Register<T>(Func<IPortableIoC, T> creation, string label = "")
        {
            if (creation == null) throw new ArgumentNullException(nameof(creation));
            lock (mRegistrations)
            {
                // The replaced registration is dropped without DestroyInstance, so an instance it
                // had created is not destroyed by the container.
                mRegistrations[Key<T>(label)] = new Registration<T>(creation);
            }
        }

        public T Resolve<T>(string label = "")
        {
            return Resolve<T>(false, label);
        }

        public T Resolve<T>(bool createNew, string label = "")
        {
            T instance;
            if (!TryResolve(out instance, createNew, label))
                throw new KeyNotFoundException("No registration for " + typeof(T).Name + " with label '" + label + "'.");
            return instance;
        }

        public bool CanResolve<T>(string label = "")
        {
            lock (mRegistrations)
            {
                return mRegistrations.ContainsKey(Key<T>(label));
            }
        }

        public bool TryResolve<T>(out T instance, string label = "")
        {
            return TryResolve(out instance, false, label);
        }

        public bool TryResolve<T>(out T instance, bool createNew, string label = "")
        {
            IIoCRegistration registration;
            // Only the lookup holds the container lock. The factory runs after it is released, so
            // a factory may resolve other registrations through the ioc it receives.
            lock (mRegistrations)
            {
                mRegistrations.TryGetValue(Key<T>(label), out registration);
            }
            instance = default(T);
            if (registration == null) return false;
            // Register<T> stores a Registration<T> under a key that includes typeof(T), so this
            // cast always matches.
            instance = ((IIoCRegistration<T>)registration).GetTypedInstance(this, createNew);
            return true;
        }

        public bool Unregister<T>(string label = "")
        {
            IIoCRegistration registration;
            lock (mRegistrations)
            {
                if (!mRegistrations.TryGetValue(Key<T>(label), out registration)) return false;
                mRegistrations.Remove(Key<T>(label));
            }
            // Unregister returns true even when no instance had been created; only the
            // registration's presence counts.
            registration.DestroyInstance();
            return true;
        }

        /// <summary>
        /// Drops the stored instance but keeps the registration, so the next Resolve creates it
        /// again.
        /// </summary>
        public bool Destroy<T>(string label = "")
        {
            IIoCRegistration registration;
            lock (mRegistrations)
            {
                if (!mRegistrations.TryGetValue(Key<T>(label), out registration)) return false;
            }
            // Returns false both when nothing is registered and when the registration holds no
            // instance.
            return registration.DestroyInstance();
        }

        class Registration<T> : IIoCRegistration<T>
        {
            readonly Func<IPortableIoC, T> mCreation;
            readonly object mLock = new object();
            T mInstance;

            public Registration(Func<IPortableIoC, T> creation)
            {
                mCreation = creation;
            }

            public bool HasInstance { get; private set; }

            public string Type => typeof(T).FullName;

            public object GetInstance(IPortableIoC ioc, bool createNew)
            {
                return GetTypedInstance(ioc, createNew);
            }

            /// <summary>
            /// createNew builds a fresh instance that replaces the stored one.
            /// </summary>
            public T GetTypedInstance(IPortableIoC ioc, bool createNew)
            {
                lock (mLock)
                {
                    // HasInstance is tracked separately from mInstance, so a factory that returns
                    // null still counts as created and is not called again.
                    if (createNew || !HasInstance)
                    {
                        mInstance = mCreation(ioc);
                        HasInstance = true;
                    }
                    return mInstance;
                }
            }

            public bool DestroyInstance()
            {
                lock (mLock)
                {
                    if (!HasInstance) return false;
                    // Only the reference is released; nothing is disposed or otherwise told.
                    mInstance = default(T);
                    HasInstance = false;
                    return true;
                }
            }
        }
    }
}
