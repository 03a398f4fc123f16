// Stand-in for the Firebase core SDK: the dependency check answers that everything is available, and
// ContinueWithOnMainThread runs a continuation on the frame loop.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        /// <summary>Called in a frame, whose scheduler is the frame loop's, so the continuation runs
        /// there.</summary>
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWith(continuation, TaskScheduler.Current);
        }
    }
}
