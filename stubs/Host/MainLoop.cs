// Stand-in for the phone platform: its main thread. One loop runs every posted action, timer
// tick and awaited continuation in turn, as a phone's UI thread does.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace MeldeTia.Host
{
    public sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        Thread thread;

        /// <summary>Runs after each action on the main thread.</summary>
        public Action AfterEach;

        public bool IsMainThread => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
                d(state);
            else
                Invoke(() => d(state));
        }

        public void Add(Action action)
        {
            if (!queue.IsAddingCompleted)
                queue.Add(action);
        }

        /// <summary>Runs the action on the main thread and waits for it.</summary>
        public void Invoke(Action action)
        {
            using var done = new ManualResetEventSlim();
            Add(() => { try { action(); } finally { done.Set(); } });
            done.Wait();
        }

        public void Stop() => queue.CompleteAdding();

        public void Run()
        {
            thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception ex) { Console.WriteLine("exception: " + ex.GetBaseException().Message); }
                try { AfterEach?.Invoke(); }
                catch (Exception ex) { Console.WriteLine("exception: " + ex.GetBaseException().Message); }
            }
        }
    }
}
