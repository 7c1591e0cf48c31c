/*
 * Calls an instance method by name through reflection, choosing the overload whose parameter types
 * exactly match the arguments' runtime types.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Dorladex.Utilities {
    internal static class ReflectionUtility {
        /// <summary>
        /// Throws InvalidOperationException when nothing matches; exceptions thrown by the method
        /// arrive wrapped in TargetInvocationException.
        /// </summary>
        public static void Invoke(object instance, string name, params object[] parameters) {
            var method = ReflectionUtility.GetMethod(instance, name, parameters);

            if (method != null) {
                method.Invoke(instance, parameters);
            } else {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Public methods are searched first, then non-public ones; every argument must be non-null
        /// because its GetType() picks the overload.
        /// </summary>
        private static MethodInfo GetMethod(object inst, string name, params object[] p) {
            var type = inst.GetType();
            var types = p.Select(pm => pm.GetType()).ToArray();
            var overload = type.GetMethod(name,
                BindingFlags.Instance | BindingFlags.Public,
                null, types, null);

            if (overload == null) {
                overload = type.GetMethod(name,
                    BindingFlags.Instance | BindingFlags.NonPublic,
                    null, types, null);
            }

            return overload;
        }
    }
}
