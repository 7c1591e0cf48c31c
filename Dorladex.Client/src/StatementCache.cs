/*
 * Temporary cache named "pdfs" that needs only a logger to construct.
 */
using Dorladex.Logging;

namespace Dorladex
{
    internal class StatementCache : TemporaryCache
    {
        // Constructors
        public StatementCache(DorladexLogger logger)
            : base(logger, "pdfs")
        {
        }
    }
}
