/*
 * Contract for merging another T into this instance, returning a bool result.
 */
namespace Dorladex.Models
{
    public interface IMergeable<T>
    {
        bool Merge(T other);
    }
}
