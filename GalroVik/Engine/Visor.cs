/*
 * Wraps a native map viewer held as a raw pointer and forwards drawing, mouse input, GPS feed,
 * zoom, heading, 3D and tracking calls to exports of the engine DLL. Instance calls pass the
 * stored pointer first. The viewer neither creates nor frees it, so whoever supplied it must keep
 * it valid. String arguments are copied into temporary ANSI buffers through StringUtil and
 * released after the native call returns. Each property pairs a getter and setter over one native
 * accessor that reads when its flag is false and writes when it is true.
 */
using System;
using System.Runtime.InteropServices;

namespace GalroVik.Engine
{
	internal class Visor
	{
		/// <summary>
		/// The four bounds are passed by reference, so values the native repaint leaves in them
		/// reach the caller.
		/// </summary>
		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?RepintateI@TCalvoroGPSEngineSDKInterface@@SAXPAVTVisor_CalvoroGPSPocket@@AAVIDC@@PAVTRectIG@@_NAAN444@Z")]
		private static extern void RepintateI(IntPtr unmanagedVisorPointer, IntPtr idcm,
			TRectIG rect, bool fastPanning, ref double top, ref double left, 
			ref double bottom, ref double right);

		/// <summary>
		/// The command arrives as the enum's integer value, and auxComm is a pointer to an ANSI
		/// string.
		/// </summary>
		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?Ejecuta_Comanda_Obj_Senyalado@TCalvoroGPSEngineSDKInterface@@SA_NPAVTVisor_CalvoroGPSPocket@@W4TComandasCalvoroGPS@@_NPBDH@Z")]
		private static extern bool Ejecuta_Comanda_Obj_Senyalado(IntPtr unmanagedVisorPointer,
			int Comanda, bool escontextual, IntPtr auxComm, int milisegs_rep);

		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?MouseDown@TCalvoroGPSEngineSDKInterface@@SAXPAVTVisor_CalvoroGPSPocket@@HHH@Z")]
		private static extern void MouseDown(IntPtr unmanagedVisorPointer,
			int x, int y, int pulsado);

		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?MouseUp@TCalvoroGPSEngineSDKInterface@@SAXPAVTVisor_CalvoroGPSPocket@@HHH@Z")]
		private static extern void MouseUp(IntPtr unmanagedVisorPointer,
			int x, int y, int pulsado);

		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?MouseMove@TCalvoroGPSEngineSDKInterface@@SAXPAVTVisor_CalvoroGPSPocket@@HHH@Z")]
		private static extern void MouseMove(IntPtr unmanagedVisorPointer,
			int x, int y, int pulsado);

		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?Nuevo_Punto_Moving_Map@TCalvoroGPSEngineSDKInterface@@SA_NPAVTVisor_CalvoroGPSPocket@@H_NABVTDatosGPSActual@@1@Z")]
		private static extern bool Nuevo_Punto_Moving_Map(IntPtr unmanagedVisor,
			int nmov, bool zoom_to_it, IntPtr datosGPS, bool ultimo);

		/// <summary>
		/// Shared get/set accessor: with set false it fills ang, and with set true it applies ang.
		/// </summary>
		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?Heading@TCalvoroGPSEngineSDKInterface@@SAXPAVTVisor_CalvoroGPSPocket@@AAM_N@Z")]
		private static extern void Heading(IntPtr unmanagedVisor, ref float ang, bool set);

		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?LeeNuevoPunto_NMEA@TCalvoroGPSEngineSDKInterface@@SAXPAVTVisor_CalvoroGPSPocket@@PBD@Z")]
		private static extern void LeeNuevoPunto_NMEA(IntPtr unmanagedVisor, IntPtr msg);

		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?anyade_elemento_flota@TCalvoroGPSEngineSDKInterface@@SAHPAVTVisor_CalvoroGPSPocket@@HPADAA_N@Z")]
		private static extern int anyade_elemento_flota(IntPtr unmanagedVisor, int npuerto,
			IntPtr ptr_id_aprs, ref bool modif_ppal);

		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?numero_elementos_flota@TCalvoroGPSEngineSDKInterface@@SAHPAVTVisor_CalvoroGPSPocket@@@Z")]
		private static extern int numero_elementos_flota(IntPtr unmanagedVisor);

        [DllImport("CalvoroPocketEngine.dll", EntryPoint = "?Desplaza@TCalvoroGPSEngineSDKInterface@@SAXPAVTVisor_CalvoroGPSPocket@@HH@Z")]
		private static extern void Desplaza(IntPtr unmanagedVisor, int x, int y);

		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?Zoom@TCalvoroGPSEngineSDKInterface@@SAXPAVTVisor_CalvoroGPSPocket@@AAN_N@Z")]
		private static extern void Zoom(IntPtr unmanagedVisor, ref double zoom, bool set);

		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?Mode3D@TCalvoroGPSEngineSDKInterface@@SAHPAVTVisor_CalvoroGPSPocket@@AAH_N@Z")]
		private static extern int Mode3D(IntPtr unmanagedVisor, ref int viewValue, bool set);

		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?Map3DAngle@TCalvoroGPSEngineSDKInterface@@SAHPAVTVisor_CalvoroGPSPocket@@AAM_N@Z")]
		private static extern int Map3DAngle(IntPtr unmanagedVisor, ref float angle, bool set);

		/// <summary>
		/// Takes no viewer pointer, so the tracking mode belongs to the engine as a whole, not to
		/// one viewer.
		/// </summary>
		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?ModoDesplazaMovingMap@TCalvoroGPSEngineSDKInterface@@SAXAAH_N@Z")]
		private static extern int ModoDesplazaMovingMap(ref int mode, bool set);

		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?CenterMapTo@TCalvoroGPSEngineSDKInterface@@SAXPAVTVisor_CalvoroGPSPocket@@NN@Z")]
		private static extern void CenterMapTo(IntPtr unmanagedVisor, double lat, double lon);

		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?Autozoom@TCalvoroGPSEngineSDKInterface@@SAX_N@Z")]
		private static extern void Autozoom(bool set);

		/// <summary>
		/// Engine-wide like Autozoom: the distance in metres by the given algorithm.
		/// </summary>
		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?Distancia@TCalvoroGPSEngineSDKInterface@@SANNNNNH@Z")]
		private static extern double Distancia(double lat1, double lon1, double lat2, double lon2, int algorithm);

		/// <summary>
		/// Opaque native viewer pointer, zero until the constructor stores the supplied value.
		/// </summary>
		private IntPtr _this = IntPtr.Zero;

		internal Visor(IntPtr visor)
		{
			_this = visor;
		}

		/// <summary>
		/// The ANSI copy of auxComm is valid only until util.Dispose, so the native side must not
		/// hold onto the pointer after it returns.
		/// </summary>
		internal bool Ejecuta_Comanda_Obj(CalvoroGPSEngineCommand Comanda,
			bool escontextual, string auxComm,
			int milisegs_rep)
		{
			StringUtil util = new StringUtil();
			IntPtr stringPointerAuxComm = util.StringToHGlobalAnsi(auxComm);
			bool result = Ejecuta_Comanda_Obj_Senyalado(_this, (int)Comanda, escontextual,
				stringPointerAuxComm, milisegs_rep);
			// Disposal comes after the native call and before returning, since freeing earlier
			// would hand the engine a released buffer.
			util.Dispose();
			return result;
		}

		/// <summary>
		/// Only idc.Pointer reaches the engine; the rectangle is passed by value.
		/// </summary>
		internal void RepintateI(ref IDCdir idc, ref TRectIG rect, bool fastPanning, 
			ref double top, ref double left, ref double bottom, ref double right)
		{
			RepintateI(_this, idc.Pointer, rect, fastPanning, ref top, ref left, ref bottom, ref right);
		}

		/// <summary>
		/// Coordinates and the pulsado value go to the engine unchanged; the same holds for MouseUp
		/// and MouseMove.
		/// </summary>
		internal void MouseDown(int x, int y, int pulsado)
		{
			MouseDown(_this, x, y, pulsado);
		}

		internal void MouseUp(int x, int y, int pulsado)
		{
			MouseUp(_this, x, y, pulsado);
		}

		internal void MouseMove(int x, int y, int pulsado)
		{
			MouseMove(_this, x, y, pulsado);
		}

		/// <summary>
		/// Both overloads reach the same export, passing the inner native pointer of either GPSData
		/// or Telemetry.
		/// </summary>
		internal bool Nuevo_Punto_Moving_Map(int nmov, bool zoom_to_it, GPSData datosGPS, bool ultimo)
		{
			return Nuevo_Punto_Moving_Map(_this, nmov, zoom_to_it, datosGPS.gpsData._this, ultimo);
		}

		internal bool Nuevo_Punto_Moving_Map(int nmov, bool zoom_to_it, Telemetry telemetry, bool ultimo)
		{
			return Nuevo_Punto_Moving_Map(_this, nmov, zoom_to_it, telemetry.telemetry._this, ultimo);
		}

		/// <summary>
		/// The getter seeds 0.0f and returns whatever the engine writes back; the setter sends
		/// value with the set flag true.
		/// </summary>
		internal float MapHeading
		{
			get
			{
				float heading = 0.0f;
				Heading(_this, ref heading, false);
				return heading;
			}
			set
			{
				Heading(_this, ref value, true);
			}
		}

		/// <summary>
		/// Sends one raw NMEA sentence to the engine, using the same temporary-buffer lifetime as
		/// command execution.
		/// </summary>
		internal void LeeNuevoPunto_NMEA(string NMEAmsg)
		{
			StringUtil util = new StringUtil();
			IntPtr stringPointerNMEAmsg = util.StringToHGlobalAnsi(NMEAmsg);
			LeeNuevoPunto_NMEA(_this, stringPointerNMEAmsg);
			util.Dispose();
		}

        /// <summary>
        /// modif_ppal is passed by reference so the engine's update reaches the caller, and the
        /// native int result is returned unchanged.
        /// </summary>
        internal int anyade_elemento_flota(int npuerto, string id_aprs,
            ref bool modif_ppal)
		{
			StringUtil util = new StringUtil();
			IntPtr ptr_id_aprs = util.StringToHGlobalAnsi(id_aprs);
            int rv = anyade_elemento_flota(_this, npuerto, ptr_id_aprs, ref modif_ppal);
			util.Dispose();
            return rv;
		}

        internal int numero_elementos_flota()
		{
            return numero_elementos_flota(_this);
		}

		internal void Desplaza(int x, int y)
		{
			Desplaza(_this, x, y);
		}

		/// <summary>
		/// Ignores _this, so enabling autozoom through any viewer affects the whole engine.
		/// </summary>
		internal void AutoZoom(bool enable)
		{
			Autozoom(enable);
		}

		/// <summary>
		/// Unpacks the from position then the to position as latitude, longitude pairs, and passes
		/// the algorithm as an int, for example 3 for the WGS84 ellipsoid.
		/// </summary>
		internal double Distancia(GeoPosition from, GeoPosition to, CalvoroGPSEngineDistanceAlgorithm algorithm)
		{
			return Distancia(from.Latitude, from.Longitude, to.Latitude, to.Longitude, (int)algorithm);
		}

		/// <summary>
		/// Same read/write pattern as MapHeading, but with a double zoom value.
		/// </summary>
		internal double MapZoom
		{
			get
			{
				double zoom = 0.0;
				Zoom(_this, ref zoom, false);
				return zoom;
			}
			set
			{
				Zoom(_this, ref value, true);
			}
		}

		/// <summary>
		/// The getter casts the raw native int to the enum without a range check.
		/// </summary>
		internal MapViewModes MapViewMode
		{
			get
			{
				int mode = 0;
				Mode3D(_this, ref mode, false);
				return (MapViewModes)mode;
			}
			set
			{
				int mode = (int)value;
				int returnvalue = Mode3D(_this, ref mode, true);
				// A negative result means the engine refused the mode, for example View3D (1) when
				// no 3D map is loaded.
				if (returnvalue < 0)
				{
					throw new CalvoroGPSEngineException("Invalid 3D view mode. Need 3D map loaded.");
				}
			}
		}
   
		/// <summary>
		/// The getter ignores the native return code. The setter treats a negative code as a
		/// rejection and throws.
		/// </summary>
		internal float MapAngle3D
		{
			get
			{
				float angle = 0.0f;
				Map3DAngle(_this, ref angle, false);
				return angle;
			}
			set
			{
				int returnvalue = Map3DAngle(_this, ref value, true);
				if (returnvalue < 0)
				{
					throw new CalvoroGPSEngineException("Trying to change 3D angle over 2D mode.");
				}
			}
		}

		/// <summary>
		/// The setter has no error check, unlike the view-mode and 3D-angle setters.
		/// </summary>
		internal MapPositionTrackingModes MapPositionTrackingMode
		{
			get
			{
				int mode = 0;
				ModoDesplazaMovingMap(ref mode, false);
				return (MapPositionTrackingModes)mode;
			}
			set
			{
				int mode = (int)value;
				ModoDesplazaMovingMap(ref mode, true);
			}
		}

		/// <summary>
		/// Forwards the latitude and longitude as two separate doubles.
		/// </summary>
		internal void CenterMapTo(GeoPosition pos)
		{
			CenterMapTo(_this, pos.Latitude, pos.Longitude);
		}
	}
}
