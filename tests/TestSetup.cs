using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world, time zero and a fresh data folder.</summary>
public abstract class EngineTest
{
	protected EngineTest()
	{
		Host.Reset();
	}

	protected static bool Logged(string text)
	{
		return Host.Log.Exists(l => l.Contains(text));
	}
}
