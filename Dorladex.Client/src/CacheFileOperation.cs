/*
 * Lists the cache file actions: none, load, or save.
 */
namespace Dorladex {
    internal enum CacheFileOperation {
        None,
        Load,
        Save
    }
}
