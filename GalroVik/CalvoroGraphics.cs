using System;

namespace GalroVik
{
	/// <summary>
	/// Made by the library over the device context of one repaint, for a Paint handler to draw on.
	/// </summary>
	public class CalvoroGraphics
	{
		internal CalvoroGraphics(IntPtr hdc)
		{
			Hdc = hdc;
		}

		public IntPtr Hdc { get; }
	}
}
