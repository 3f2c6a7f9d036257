using GalroVik.Engine;

namespace GalroVik
{
	/// <summary>
	/// A GPS fix handed to the engine as its native position block.
	/// </summary>
	public class GPSData
	{
		internal DatosGPSActual gpsData;

		public GPSData(GeoPosition position)
		{
			gpsData = new DatosGPSActual(position);
		}
	}
}
