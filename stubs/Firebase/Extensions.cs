// Stand-in for Firebase's task extensions (stubs/, not its maker's code): ContinueWithOnMainThread runs
// the continuation through the SynchronizationContext current at the call (the engine stand-in's main
// thread context, whose posts run in the frame), or on the current scheduler when there is none.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        static TaskScheduler MainThread()
        {
            if (SynchronizationContext.Current != null) return TaskScheduler.FromCurrentSynchronizationContext();
            return TaskScheduler.Current;
        }

        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.None, MainThread());
        }

        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.None, MainThread());
        }
    }
}
