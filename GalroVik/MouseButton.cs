/*
 * Mouse button codes, with Right as 0 and Left as 1.
 */
namespace GalroVik
{
	public enum MouseButton
	{
		Right = 0,
		Left = 1
	}
}
