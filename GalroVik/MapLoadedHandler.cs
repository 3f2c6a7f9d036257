/*
 * Parameterless, void delegate signalling a map-loaded notification to subscribers.
 */
namespace GalroVik
{
	public delegate void MapLoadedHandler();
}
