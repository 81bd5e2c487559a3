// Stand-in for the phone's UI thread: one thread runs every posted callback in turn, as Android's
// main looper does, and is the dispatcher MAUI hands to every element.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace Phone;

class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> queue = new();
    readonly Thread thread;
    int pending, running;

    public UiThread()
    {
        thread = new Thread(() =>
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // An exception nobody catches ends the app, as on the phone.
                    Console.WriteLine("[crash] " + e);
                    Environment.Exit(1);
                }
                Interlocked.Decrement(ref pending);
            }
        }) { IsBackground = true, Name = "UI" };
        thread.Start();
    }

    /// <summary>
    /// Runs the action on the UI thread, then waits until the thread has nothing left to do and
    /// every async void handler that it started has ended, or waits for the user's answer.
    /// </summary>
    public void Run(Action action, Func<bool> waitingForUser)
    {
        Dispatch(action);
        SpinWait.SpinUntil(() => pending == 0 && (running == 0 || waitingForUser()), TimeSpan.FromMinutes(1));
    }

    public override void OperationStarted() => Interlocked.Increment(ref running);

    public override void OperationCompleted() => Interlocked.Decrement(ref running);

    public override void Post(SendOrPostCallback d, object state) => Dispatch(() => d(state));

    public bool IsDispatchRequired => Thread.CurrentThread != thread;

    public bool Dispatch(Action action)
    {
        Interlocked.Increment(ref pending);
        queue.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();

    public IDispatcher GetForCurrentThread() => this;
}
