// A stand-in for Unity's engine: UnityEngine.Debug, only what the gf library, its example and tests call.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}
}
