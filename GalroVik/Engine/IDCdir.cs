using System;

namespace GalroVik.Engine
{
	/// <summary>
	/// The device context that the engine paints into; Pointer is the caller's HDC.
	/// </summary>
	internal struct IDCdir
	{
		internal IntPtr Pointer;

		internal IDCdir(IntPtr hdc)
		{
			Pointer = hdc;
		}
	}
}
