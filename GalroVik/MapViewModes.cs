/*
 * View modes exchanged with the engine as 0 for 2D and 1 for 3D.
 */
namespace GalroVik
{
	public enum MapViewModes
	{
		View2D = 0,
		View3D = 1
	}
}
