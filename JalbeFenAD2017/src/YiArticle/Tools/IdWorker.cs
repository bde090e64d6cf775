/*
 * Builds 64-bit ids from the milliseconds since the fixed Epoch, a worker id and a per-millisecond
 * sequence, each shifted into its own bit field. nextId takes a per-instance lock while reading
 * the clock and updating sequence and lastTimestamp, so successive calls on one instance give
 * increasing ids. The shared Instance uses worker id 0; other instances need distinct worker ids
 * to keep their ids apart.
 */
using System;

namespace YiArticle.Tools
{
    /// <summary>
    /// 生成唯一、递增的64位ID：时间戳(毫秒) + 机器ID + 序号
    /// </summary>
    public class IdWorker
    {
        private const int WorkerIdBits = 10;
        private const int SequenceBits = 12;
        /// <summary>
        /// Low 12 bits set, i.e. 4095, the highest sequence value within one millisecond.
        /// </summary>
        private const long SequenceMask = -1L ^ (-1L << SequenceBits);
        private static readonly DateTime Epoch = new DateTime(2017, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// 1023, the largest worker id that fits in 10 bits.
        /// </summary>
        public static long maxWorkerId = -1L ^ (-1L << WorkerIdBits);

        private readonly long workerId;
        private long sequence = 0L;
        private long lastTimestamp = -1L;
        private readonly object padlock = new object();

        private static IdWorker instance = null;
        private static readonly object instanceLock = new object();

        public static IdWorker Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        if (instance == null)
                        {
                            instance = new IdWorker(0);
                        }
                    }
                }
                return instance;
            }
        }

        public IdWorker(int workerId)
        {
            if (workerId < 0 || workerId > maxWorkerId)
            {
                throw new ArgumentException("workerId 必须在 0 到 " + maxWorkerId + " 之间");
            }
            this.workerId = workerId;
        }

        public long nextId()
        {
            lock (padlock)
            {
                long timestamp = CurrentMillis();
                // A clock that moved backwards is treated as still at the last timestamp, so ids
                // keep rising from there instead of reusing an earlier time.
                if (timestamp < lastTimestamp)
                {
                    timestamp = lastTimestamp;
                }
                if (timestamp == lastTimestamp)
                {
                    // Within one millisecond the sequence counts up; masking turns 4095 + 1 into
                    // 0, meaning 4096 ids were issued this millisecond, so the loop spins until
                    // the clock moves past lastTimestamp.
                    sequence = (sequence + 1) & SequenceMask;
                    if (sequence == 0)
                    {
                        while (timestamp <= lastTimestamp)
                        {
                            timestamp = CurrentMillis();
                        }
                    }
                }
                else
                {
                    // A new millisecond restarts the sequence at 0.
                    sequence = 0L;
                }
                lastTimestamp = timestamp;
                // Timestamp sits from bit 22 up, worker id in bits 12 to 21, sequence in bits 0 to
                // 11; timestamp 1000, worker 0 and sequence 3 give 1000 × 4194304 + 3 =
                // 4194304003.
                return (timestamp << (WorkerIdBits + SequenceBits)) | (workerId << SequenceBits) | sequence;
            }
        }

        private static long CurrentMillis()
        {
            // Whole milliseconds since Epoch; the cast drops the fraction.
            return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
        }
    }
}
