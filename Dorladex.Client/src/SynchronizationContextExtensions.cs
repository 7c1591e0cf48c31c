/*
 * Adds a Post overload for a parameterless Action, which ignores the state argument.
 */
using System.Threading;

namespace Dorladex
{
    public static class SynchronizationContextExtensions
    {
        public static void Post(this SynchronizationContext syncCtx, System.Action callback) => syncCtx.Post(state => callback(), null);
    }
}
