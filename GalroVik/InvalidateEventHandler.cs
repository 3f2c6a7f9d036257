/*
 * Parameterless, void delegate for invalidate notifications; subscribers receive no arguments.
 */
namespace GalroVik
{
	public delegate void InvalidateEventHandler();
}
