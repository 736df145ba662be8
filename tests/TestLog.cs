using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestLog
{
	// Runs the action and returns the lines that Debug.LogError wrote meanwhile.
	public static string[] CaptureErrors(Action action)
	{
		var errors = new StringWriter();
		var previous = Console.Error;
		Console.SetError(errors);
		try
		{
			action();
		}
		finally
		{
			Console.SetError(previous);
		}

		return errors.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
	}
}
