using System;

namespace Fentetix
{
	/// <summary>
	/// Marks a static method to be offered as a button in the debug console, under the given label.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ConsoleButtonAttribute : Attribute
	{
		public readonly string Label;

		public ConsoleButtonAttribute(string label)
		{
			Label = label;
		}
	}
}
