/*
 * Runs a callback once on the UI dispatcher after a delay, using a DispatcherTimer that stops
 * itself on its first tick.
 */
using System;
using System.Windows.Threading;

namespace PrileVex.AM.Common.Async
{
    public static class AsyncHelper
    {
        /// <summary>
        /// 等待指定的毫秒数后，在界面线程上执行一次回调
        /// </summary>
        public static void SleepThenDo(int milliseconds, EventHandler callback)
        {
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
            timer.Tick += (sender, e) =>
            {
                // Stopping before the callback keeps the timer from firing again every interval.
                timer.Stop();
                callback(sender, e);
            };
            timer.Start();
        }
    }
}
