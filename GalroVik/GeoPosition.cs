namespace GalroVik
{
	/// <summary>
	/// A point on the map in degrees.
	/// </summary>
	public class GeoPosition
	{
		public GeoPosition(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; }

		public double Longitude { get; }
	}
}
