/*
 * Feeds each NMEA line from standard input to the engine, repaints a 320 x 240 view and prints its
 * area, then prints the Invalidate count and the WGS84 distance between the first and last painted
 * centres.
 */
using System;
using GalroVik;

CalvoroGPSEngine engine = new CalvoroGPSEngine();
int invalidated = 0;
GeoPosition first = null, last = null;
engine.Invalidate += () => invalidated++;
engine.Paint += (graphics, topLeft, bottomRight, angle) =>
{
	Console.WriteLine($"Area {topLeft.Latitude:F6} {topLeft.Longitude:F6} to {bottomRight.Latitude:F6} {bottomRight.Longitude:F6}, angle {angle}");
	last = new GeoPosition((topLeft.Latitude + bottomRight.Latitude) / 2, (topLeft.Longitude + bottomRight.Longitude) / 2);
	// ??= keeps the first painted centre; with no input first stays null and the distance is
	// skipped.
	first ??= last;
};
engine.MapPositionTrackingMode = MapPositionTrackingModes.Center;
string sentence;
while ((sentence = Console.ReadLine()) != null)
{
	engine.ReadNMEA(sentence);
	engine.Repaint(IntPtr.Zero, 0, 0, 320, 240, false);
}
Console.WriteLine($"Invalidate raised {invalidated} times");
if (first != null)
{
	Console.WriteLine($"Distance {engine.Distance(first, last, CalvoroGPSEngineDistanceAlgorithm.ALGDIST_ELIPSOIDE_WGS84):F1} m");
}
