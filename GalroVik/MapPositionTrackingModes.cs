/*
 * Tracking modes exchanged with the engine as raw ints 0 through 3.
 */
namespace GalroVik
{
	public enum MapPositionTrackingModes
	{
		None = 0,
		End10 = 1,
		ViewFront = 2,
		Center = 3
	}
}
