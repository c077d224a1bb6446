using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using Xunit;

namespace BorderWars.Tests
{
    /// <summary>
    /// MonoGame takes the first thread that touches it as its own: every call of the tests into the
    /// game runs on this one thread, one test at a time.
    /// </summary>
    public static class GameThread
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static GameThread()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public static T Run<T>(Func<T> function)
        {
            T result = default(T);
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { result = function(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public static void Run(Action action)
        {
            Run(() => { action(); return true; });
        }
    }

    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection
    {
    }
}
