/*
 * Queues a callback from a pool thread and checks that the next frame runs it once on the frame's
 * thread, and that a later frame does not run it again.
 */
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class InvokePumpTests : Scene
{
	[Fact]
	public void CallbackFromAnotherThreadRunsOnceOnTheFrameThread()
	{
		new GameObject().AddComponent<InvokePump>();
		int runs = 0, thread = 0;
		Task.Run(() => InvokePump.Instance.Invoke(() => { runs++; thread = Thread.CurrentThread.ManagedThreadId; })).Wait();
		RunFrames(1);
		Assert.Equal((1, Thread.CurrentThread.ManagedThreadId), (runs, thread));
		RunFrames(1);
		Assert.Equal(1, runs);
	}
}
