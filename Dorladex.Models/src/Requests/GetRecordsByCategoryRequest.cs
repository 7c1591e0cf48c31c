/*
 * Asks for records of one BillerCategory, with a LastUpdated timestamp.
 */
using System;

namespace Dorladex.Models.Requests
{
    public class GetRecordsByCategoryRequest
    {
        public BillerCategory BillerCategory { get; set; }
        public DateTime LastUpdated { get; set; }
    }
}
