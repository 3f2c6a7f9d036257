/*
 * Paint callback receiving graphics, the displayed top-left and bottom-right positions, and an
 * angle.
 */
namespace GalroVik
{
	public delegate void PaintEventHandler(CalvoroGraphics graphics, GeoPosition dispTopLeft, GeoPosition dispBottomRight, double currentAngle);
}
