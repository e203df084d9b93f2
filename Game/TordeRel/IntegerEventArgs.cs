/*
 * Event argument carrying one read-only integer that is set at construction.
 */
using System;

namespace TordeRel
{
	public class IntegerEventArgs : EventArgs
	{
		public readonly int value;
		
		public IntegerEventArgs(int value)
		{
			this.value = value;
		}
	}
}
