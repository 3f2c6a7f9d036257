using System;
using System.Runtime.InteropServices;

namespace GalroVik.Engine
{
	/// <summary>
	/// Owns a native block of two doubles, latitude then longitude, and frees it only from the
	/// finalizer, as Vector does.
	/// </summary>
	internal class DatosGPSActual
	{
		internal IntPtr _this;

		internal DatosGPSActual(GeoPosition position)
		{
			_this = Marshal.AllocHGlobal(2 * sizeof(double));
			Marshal.Copy(new[] { position.Latitude, position.Longitude }, 0, _this, 2);
		}

		~DatosGPSActual()
		{
			Marshal.FreeHGlobal(_this);
		}
	}
}
