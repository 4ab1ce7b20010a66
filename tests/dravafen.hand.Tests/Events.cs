using System;
using System.Threading.Tasks;
using Xunit;

namespace dravafen.hand.Tests
{
    // Waits for a connector event, with a timeout.
    public static class Events
    {
        public static TimeSpan Timeout = TimeSpan.FromSeconds(10);

        public static async Task<T> Next<T>(Action<EventHandler<T>> subscribe, Action<EventHandler<T>> unsubscribe, Func<T, bool> accept = null)
        {
            var raised = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<T> handler = (sender, e) =>
            {
                if (accept == null || accept(e))
                    raised.TrySetResult(e);
            };
            subscribe(handler);
            try
            {
                Task finished = await Task.WhenAny(raised.Task, Task.Delay(Timeout));
                Assert.True(finished == raised.Task, "the event was not raised in time");
                return await raised.Task;
            }
            finally
            {
                unsubscribe(handler);
            }
        }
    }
}
