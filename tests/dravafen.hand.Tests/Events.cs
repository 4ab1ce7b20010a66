using System;
using System.Threading.Tasks;
using Xunit;

namespace dravafen.hand.Tests
{
    // Waits for a connector event, with a timeout.
    public static class Events
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Subscribes before its first await, so a task taken before the triggering action can't
        /// miss the event; accept skips ones that don't match.
        /// </summary>
        public static async Task<T> Next<T>(Action<EventHandler<T>> subscribe, Action<EventHandler<T>> unsubscribe, Func<T, bool> accept = null, TimeSpan? timeout = null)
        {
            // The test resumes off the thread that raised the event, not inside the connector's
            // call.
            var raised = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<T> handler = (sender, e) =>
            {
                if (accept == null || accept(e))
                    raised.TrySetResult(e);
            };
            subscribe(handler);
            try
            {
                Task finished = await Task.WhenAny(raised.Task, Task.Delay(timeout ?? Timeout));
                Assert.True(finished == raised.Task, "the event was not raised in time");
                return await raised.Task;
            }
            finally
            {
                // Runs on timeout too, so the handler never outlives the wait.
                unsubscribe(handler);
            }
        }

        // for what shows in the simulated hand rather than in an event
        public static async Task Until(Func<bool> condition)
        {
            DateTime end = DateTime.Now + Timeout;
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "the condition was not met in time");
                await Task.Delay(20);
            }
        }
    }
}
