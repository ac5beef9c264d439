using System;
using UnityEngine;
using Xunit;

// the scene is the engine's one static world: tests take turns
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds its scene with the example's set-up, and ends it
public abstract class Scene : IDisposable
{
	/// <summary>
	/// xUnit calls this after each test, emptying the static scene for the next one.
	/// </summary>
	public virtual void Dispose() => PlayerLoop.EndScene();

	protected static void RunFrames(int count)
	{
		for (int i = 0; i < count; i++) PlayerLoop.RunFrame();
	}
}
