using GalroVik.Engine;

namespace GalroVik
{
	/// <summary>
	/// A telemetry position handed to the engine as its native position block.
	/// </summary>
	public class Telemetry
	{
		internal DatosGPSActual telemetry;

		public Telemetry(GeoPosition position)
		{
			telemetry = new DatosGPSActual(position);
		}
	}
}
