/*
 * Holds a labelled memory-usage reading; only code in the same assembly can create one.
 */
namespace MemoryDiagnostics
{
	public class MemoryCheckpoint
	{
		internal MemoryCheckpoint(string text, long memoryUsage)
		{
			Text = text;
			MemoryUsage = memoryUsage;
		}

		public string Text { get; private set; }

		public long MemoryUsage { get; private set; }
	}
}
