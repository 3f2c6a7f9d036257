using System;
using System.Runtime.InteropServices;
using GalroVik.Engine;

namespace GalroVik
{
	/// <summary>
	/// Public front over one native visor: creates it, hands its calls on to Visor and raises the
	/// engine's events to callers.
	/// </summary>
	public class CalvoroGPSEngine
	{
		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?CreaVisor@TCalvoroGPSEngineSDKInterface@@SAPAVTVisor_CalvoroGPSPocket@@P6APAXPAX_N@Z@Z")]
		private static extern IntPtr CreaVisor(InvalidateCallBack invalidate);

		[DllImport("CalvoroPocketEngine.dll", EntryPoint = "?DestruyeVisor@TCalvoroGPSEngineSDKInterface@@SAXPAVTVisor_CalvoroGPSPocket@@@Z")]
		private static extern void DestruyeVisor(IntPtr unmanagedVisor);

		/// <summary>
		/// Held here so the delegate the native visor calls is not collected.
		/// </summary>
		private readonly InvalidateCallBack _invalidateCallBack;

		private readonly IntPtr _unmanagedVisor;

		private readonly Visor _visor;

		public event InvalidateEventHandler Invalidate;

		/// <summary>
		/// Raised when Command_Open_3D_Map succeeds.
		/// </summary>
		public event MapLoadedHandler MapLoaded;

		/// <summary>
		/// Raised after each repaint with the visible area and the map heading.
		/// </summary>
		public event PaintEventHandler Paint;

		public CalvoroGPSEngine()
		{
			_invalidateCallBack = OnInvalidate;
			_unmanagedVisor = CreaVisor(_invalidateCallBack);
			_visor = new Visor(_unmanagedVisor);
		}

		/// <summary>
		/// This class created the native visor, so it frees it.
		/// </summary>
		~CalvoroGPSEngine()
		{
			DestruyeVisor(_unmanagedVisor);
		}

		private IntPtr OnInvalidate(IntPtr data, bool update_now)
		{
			Invalidate?.Invoke();
			return IntPtr.Zero;
		}

		public bool ExecuteCommand(CalvoroGPSEngineCommand command, string parameter)
		{
			bool result = _visor.Ejecuta_Comanda_Obj(command, false, parameter, 0);
			if (result && command == CalvoroGPSEngineCommand.Command_Open_3D_Map)
			{
				MapLoaded?.Invoke();
			}
			return result;
		}

		/// <summary>
		/// Has the engine repaint the given pixel rectangle into hdc, then raises Paint.
		/// </summary>
		public void Repaint(IntPtr hdc, int left, int top, int right, int bottom, bool fastPanning)
		{
			IDCdir idc = new IDCdir(hdc);
			TRectIG rect = new TRectIG(left, top, right, bottom);
			double topLatitude = 0.0, leftLongitude = 0.0, bottomLatitude = 0.0, rightLongitude = 0.0;
			_visor.RepintateI(ref idc, ref rect, fastPanning, ref topLatitude, ref leftLongitude,
				ref bottomLatitude, ref rightLongitude);
			Paint?.Invoke(new CalvoroGraphics(hdc), new GeoPosition(topLatitude, leftLongitude),
				new GeoPosition(bottomLatitude, rightLongitude), MapHeading);
		}

		public void MouseDown(int x, int y, MouseButton button)
		{
			_visor.MouseDown(x, y, (int)button);
		}

		public void MouseUp(int x, int y, MouseButton button)
		{
			_visor.MouseUp(x, y, (int)button);
		}

		public void MouseMove(int x, int y, MouseButton button)
		{
			_visor.MouseMove(x, y, (int)button);
		}

		public bool NewPosition(int nmov, bool zoomToIt, GPSData gpsData, bool last)
		{
			return _visor.Nuevo_Punto_Moving_Map(nmov, zoomToIt, gpsData, last);
		}

		public bool NewPosition(int nmov, bool zoomToIt, Telemetry telemetry, bool last)
		{
			return _visor.Nuevo_Punto_Moving_Map(nmov, zoomToIt, telemetry, last);
		}

		public void ReadNMEA(string sentence)
		{
			_visor.LeeNuevoPunto_NMEA(sentence);
		}

		/// <summary>
		/// Adds a fleet element or finds the one with that id and returns its index; mainModified
		/// is updated by the engine.
		/// </summary>
		public int AddFleetElement(int port, string aprsId, ref bool mainModified)
		{
			return _visor.anyade_elemento_flota(port, aprsId, ref mainModified);
		}

		public int FleetElementCount
		{
			get { return _visor.numero_elementos_flota(); }
		}

		public void Pan(int x, int y)
		{
			_visor.Desplaza(x, y);
		}

		public void AutoZoom(bool enable)
		{
			_visor.AutoZoom(enable);
		}

		public void CenterMapTo(GeoPosition position)
		{
			_visor.CenterMapTo(position);
		}

		public float MapHeading
		{
			get { return _visor.MapHeading; }
			set { _visor.MapHeading = value; }
		}

		public double MapZoom
		{
			get { return _visor.MapZoom; }
			set { _visor.MapZoom = value; }
		}

		public MapViewModes MapViewMode
		{
			get { return _visor.MapViewMode; }
			set { _visor.MapViewMode = value; }
		}

		public float MapAngle3D
		{
			get { return _visor.MapAngle3D; }
			set { _visor.MapAngle3D = value; }
		}

		public MapPositionTrackingModes MapPositionTrackingMode
		{
			get { return _visor.MapPositionTrackingMode; }
			set { _visor.MapPositionTrackingMode = value; }
		}

		public double Distance(GeoPosition from, GeoPosition to, CalvoroGPSEngineDistanceAlgorithm algorithm)
		{
			return _visor.Distancia(from, to, algorithm);
		}
	}
}
