/*
 * Callback signature taking an opaque data pointer and an update-now flag, returning a pointer.
 */
using System;

namespace GalroVik.Engine
{
	internal delegate IntPtr InvalidateCallBack(IntPtr data, bool update_now);
}
