/*
 * Plain record of one user's check batch: entry time plus item counts by outcome, with nothing
 * here keeping the counts consistent with each other.
 */
using System;

namespace JalbeFen.Entity
{
    public class CheckBatch
    {
        public long Id { get; set; }

        public long UserId { get; set; }

        public DateTime EntryDate { get; set; }

        public int TotalCount { get; set; }

        public int ChargeCount { get; set; }

        public int ValideCount { get; set; }

        public int InvalideCount { get; set; }

        public int RecheckCount { get; set; }

        public int FormatErrorCount { get; set; }
    }
}
