using System;
using System.Timers;

namespace Norvator.Common.Utils
{
    /// <summary>
    /// The timer starts in the constructor and fires on a thread-pool thread. SpeedChanged handlers
    /// therefore run off the UI thread and must marshal themselves.
    /// </summary>
    public class TransferSpeedCalculator
    {
        System.Timers.Timer timer;

        public event TransferSpeedChanged SpeedChanged;

        const int INTERVAL = 1000;

        public TransferSpeedCalculator()
        {
            timer = new Timer
            {
                AutoReset = true,
                Enabled = true,
                Interval = INTERVAL // ms
            };

            timer.Elapsed += Timer_Elapsed;

            timer.Start();
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ComputeLastSpeed();
            ComputeAverageSpeed();
        }

        /// <summary>
        /// Interlocked lets several threads add byte counts while the timer reads them.
        /// </summary>
        public void Record(long count)
        {
            // We are in a x-thread situation, use Interlocked to manage data contention issue. 
            System.Threading.Interlocked.Add(ref counted, count);
        }

        public float AverageSpeed
        {
            get
            {
                return averageSpeed;
            }

            // Raises SpeedChanged only on a change, so a steady speed raises nothing.
            set
            {
                if (averageSpeed != value)
                {
                    averageSpeed = value;
                    SpeedChanged?.Invoke(this, new TransferSpeedChangedEventArgs(averageSpeed));
                }
            }
        }

        float averageSpeed = 0;

        /// <summary>
        /// Weight given to the newest interval: starting from 0, an interval of 1000 B gives an
        /// average of 995.
        /// </summary>
        const float SMOOTHING_FACTOR = 0.995f;
        private float lastSpeed = 0;

        // Two computed values
        //  - lastSpeed - bytes per second over the last interval
        //  - averageSpeed - smoothed average
        long counted = 0;

        void ComputeLastSpeed()
        {
            // Converts the interval total to bytes per second. With INTERVAL at 1000 ms the count
            // is unchanged.
            // Read and reset in one step, so bytes recorded meanwhile are not lost.
            lastSpeed = System.Threading.Interlocked.Exchange(ref counted, 0) * 1000f / INTERVAL;
        }

        void ComputeAverageSpeed()
        {
            AverageSpeed = SMOOTHING_FACTOR * lastSpeed + (1-SMOOTHING_FACTOR) * averageSpeed;
        }
    }

    public class TransferSpeedChangedEventArgs : EventArgs
    {
        public float AverageSpeedBps { get; private set; }

        public TransferSpeedChangedEventArgs(float averagebytesPerSecond)
        {
            AverageSpeedBps = averagebytesPerSecond;
        }
    }
}
