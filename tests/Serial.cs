// The Unity stand-in's player loop is one static engine: tests that drive it run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
	static class Serial
	{
		// The process's own device folder from the start: no test reads or deletes the user's (the system temp
		// folder's unity_standin), which other runs of the game share.
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Device()
		{
			UnityEngine.Engine.WorkFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "start_device_" + System.Environment.ProcessId);
		}
	}
}
