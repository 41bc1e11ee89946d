using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace Common
{
    /// <summary>
    /// Times jobs by id, so that a job started in one method can be stopped in another and many can
    /// run at once.
    /// </summary>
    public static class StopWatchType
    {
        private static readonly ConcurrentDictionary<int, Stopwatch> _stopWatches = new ConcurrentDictionary<int, Stopwatch>();
        private static int _lastId;

        /// <summary>
        /// Starts a new stopwatch and returns its id.
        /// </summary>
        public static int Start()
        {
            int id = Interlocked.Increment(ref _lastId);
            _stopWatches[id] = Stopwatch.StartNew();
            return id;
        }

        /// <summary>
        /// Stops the stopwatch and forgets it.
        /// </summary>
        /// <returns>the time since Start, or zero for an unknown id</returns>
        public static TimeSpan Stop(int id)
        {
            if (!_stopWatches.TryRemove(id, out Stopwatch stopWatch))
            {
                return TimeSpan.Zero;
            }

            stopWatch.Stop();
            return stopWatch.Elapsed;
        }
    }
}
