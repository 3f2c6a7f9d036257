/*
 * Holds a native file-name vector that the engine creates. The wrapper keeps only the raw pointer.
 * When the garbage collector finalizes the wrapper, it passes that pointer back to the engine's
 * destructor export.
 */
using System;
using System.Runtime.InteropServices;

namespace GalroVik.Engine
{
	internal class Vector
	{
		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?GetFileVector@TCalvoroGPSEngineSDKInterface@@SAPAV?$Vector@VTStringNomFitx@@@@HH@Z")]
		private static extern IntPtr GetFileVector(int num, int delta);

		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?dtor@TCalvoroGPSEngineSDKInterface@@SAXPAV?$Vector@VTStringNomFitx@@@@@Z")]
		private static extern IntPtr dtor(IntPtr unmanagedVector);

		private IntPtr _this;

		internal Vector(int num, int delta)
		{
			_this = GetFileVector(num, delta);
		}

		/// <summary>
		/// Runs on the finalizer thread at a time the garbage collector chooses, so the native
		/// vector lives until then.
		/// </summary>
		~Vector()
		{
			dtor(_this);
		}
	}
}
