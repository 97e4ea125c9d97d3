/*
 * Pairs a text label with a memory usage figure, read-only from outside, and creatable only within
 * the same assembly.
 */
using System.Windows;
using System.Windows.Controls;


namespace LanroVik.Core
{
	public class MemoryCheckpoint
	{
		internal MemoryCheckpoint(string text, long memoryUsage)
		{
			this.Text = text;
			this.MemoryUsage = memoryUsage;
		}
		public string Text { get; private set; }
		public long MemoryUsage { get; private set; }
	}
}
