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
			Marshal.WriteInt64(_this, BitConverter.DoubleToInt64Bits(position.Latitude));
			Marshal.WriteInt64(_this, sizeof(double), BitConverter.DoubleToInt64Bits(position.Longitude));
		}

		~DatosGPSActual()
		{
			Marshal.FreeHGlobal(_this);
		}
	}
}
