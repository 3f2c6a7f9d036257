using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GalroVik.Engine
{
	/// <summary>
	/// Keeps every unmanaged ANSI copy it makes and frees them all in Dispose.
	/// </summary>
	internal class StringUtil : IDisposable
	{
		private readonly List<IntPtr> _copies = new List<IntPtr>();

		/// <summary>
		/// A null string gives IntPtr.Zero.
		/// </summary>
		internal IntPtr StringToHGlobalAnsi(string s)
		{
			IntPtr copy = Marshal.StringToHGlobalAnsi(s);
			_copies.Add(copy);
			return copy;
		}

		public void Dispose()
		{
			foreach (IntPtr copy in _copies)
			{
				Marshal.FreeHGlobal(copy);
			}
			_copies.Clear();
		}
	}
}
