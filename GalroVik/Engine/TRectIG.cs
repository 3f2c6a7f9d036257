using System.Runtime.InteropServices;

namespace GalroVik.Engine
{
	/// <summary>
	/// The engine's rectangle in pixels, passed by value as four ints in this order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct TRectIG
	{
		internal int left;
		internal int top;
		internal int right;
		internal int bottom;

		internal TRectIG(int left, int top, int right, int bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}
	}
}
