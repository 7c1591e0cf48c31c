/*
 * Typed cloning contract: Clone returns a T instead of an object.
 */
using System;

namespace Dorladex.Models
{
    public interface ICloneable<T>
    {
        T Clone();
    }
}
