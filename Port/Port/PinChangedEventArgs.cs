/*
 * Event data for a pin change, carrying an untyped Change value that may be null.
 */
using System;

namespace Port
{
	public class PinChangedEventArgs : EventArgs
	{
		public object Change;

		public PinChangedEventArgs()
			: base()
		{ }
		public PinChangedEventArgs(object Change)
			: this()
		{
			this.Change = Change;
		}
	}
}
