/*
 * Base for a worker whose Run executes on one dedicated thread; Stop clears Running, then blocks
 * until Run returns.
 */
using System.Threading;
using UnityEngine;

public abstract class RunAbleThread
{
    private readonly Thread _runnerThread;

    protected abstract void Run();

    protected RunAbleThread()
    {
        _runnerThread = new Thread(Run);
    }

    protected bool Running { get; private set; }

    public void Start()
    {
        Running = true;
        _runnerThread.Start();
    }

    public void Stop()
    {
        Running = false;
        _runnerThread.Join();
    }
}
