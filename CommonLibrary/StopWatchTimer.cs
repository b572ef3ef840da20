// The maker's CommonLibrary, written from its callers: times a run in named laps and writes them to the log.
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using CommonLibrary.Logging;

namespace CommonLibrary
{
    public class StopWatchTimer
    {
        private readonly Stopwatch mStopwatch = new Stopwatch();
        private readonly List<(string Label, long Milliseconds)> mLaps = new List<(string, long)>();
        private string mCurrentLabel;
        private long mLapStart;

        /// <summary>Timing starts at construction; Start restarts it under a label.</summary>
        public StopWatchTimer()
        {
            Start(null);
        }

        /// <summary>Starts timing; the label names the first lap.</summary>
        public void Start(string pLabel)
        {
            mLaps.Clear();
            mCurrentLabel = pLabel ?? string.Empty;
            mLapStart = 0;
            mStopwatch.Restart();
        }

        /// <summary>Closes the running lap and starts another under the label.</summary>
        public void StartNewLap(string pLabel)
        {
            CloseLap();
            mCurrentLabel = pLabel ?? string.Empty;
        }

        public void Stop()
        {
            if (!mStopwatch.IsRunning) return;
            CloseLap();
            mStopwatch.Stop();
        }

        /// <summary>Writes each lap and the total to DLogger.</summary>
        public void WriteToLog()
        {
            var text = new StringBuilder("StopWatchTimer:");
            foreach (var lap in mLaps) text.AppendLine().AppendFormat("  {0}: {1} ms", lap.Label, lap.Milliseconds);
            text.AppendLine().AppendFormat("  Total: {0} ms", mStopwatch.ElapsedMilliseconds);
            DLogger.WriteLog(text.ToString());
        }

        private void CloseLap()
        {
            long now = mStopwatch.ElapsedMilliseconds;
            mLaps.Add((mCurrentLabel, now - mLapStart));
            mLapStart = now;
        }
    }
}
