/*
 * Drives CalvoroGPSEngine with commands, mouse drags, positions and NMEA sentences, then checks
 * results through properties, return values and what Paint reports for a 200 x 100 view. The
 * expected numbers rest on the starting view spanning 0.0001 degrees per pixel around 0, 0.
 */
using System;
using Xunit;

namespace GalroVik.Tests
{
	/// <summary>
	/// Each job of CalvoroGPSEngine on the engine stand-in; one class, so the engine-wide tracking
	/// mode is never changed by two tests at once.
	/// </summary>
	public class CalvoroGPSEngineTests
	{
		/// <summary>
		/// xUnit builds a new instance of this class for each test, so every test gets its own
		/// engine object.
		/// </summary>
		private readonly CalvoroGPSEngine _engine = new CalvoroGPSEngine();

		/// <summary>
		/// Repaints a 200 x 100 view and returns what Paint was raised with.
		/// </summary>
		private (CalvoroGraphics Graphics, GeoPosition TopLeft, GeoPosition BottomRight, double Angle) Repaint()
		{
			(CalvoroGraphics, GeoPosition, GeoPosition, double) painted = default;
			// The handler is attached only for this call and removed right after, so handlers
			// never stack; if Paint is not raised the default tuple comes back.
			PaintEventHandler paint = (graphics, topLeft, bottomRight, angle) => painted = (graphics, topLeft, bottomRight, angle);
			_engine.Paint += paint;
			_engine.Repaint((IntPtr)7, 0, 0, 200, 100, false);
			_engine.Paint -= paint;
			return painted;
		}

		private void AssertCentre(double latitude, double longitude)
		{
			var area = Repaint();
			Assert.Equal(latitude, (area.TopLeft.Latitude + area.BottomRight.Latitude) / 2, 6);
			Assert.Equal(longitude, (area.TopLeft.Longitude + area.BottomRight.Longitude) / 2, 6);
		}

		[Fact]
		public void ExecuteCommand_ChangesTheViewAndRefusesUnknownCodes()
		{
			// Map_Zoom_Increase takes the zoom to 200, while Menu_Separator is refused with false
			// and leaves the zoom as it was.
			Assert.True(_engine.ExecuteCommand(CalvoroGPSEngineCommand.Map_Zoom_Increase, null));
			Assert.Equal(200, _engine.MapZoom);
			Assert.False(_engine.ExecuteCommand(CalvoroGPSEngineCommand.Menu_Separator, null));
			Assert.Equal(200, _engine.MapZoom);
		}

		[Fact]
		public void Repaint_RaisesPaintWithTheAreaAroundTheCentreAndTheHeading()
		{
			_engine.MapHeading = 30;
			var area = Repaint();
			Assert.Equal((IntPtr)7, area.Graphics.Hdc);
			// At the starting view 200 x 100 pixels cover 0.02 degrees of longitude and 0.01 of
			// latitude, 0.0001 per pixel, centred on 0, 0.
			Assert.Equal(0.005, area.TopLeft.Latitude, 9);
			Assert.Equal(-0.01, area.TopLeft.Longitude, 9);
			Assert.Equal(-0.005, area.BottomRight.Latitude, 9);
			Assert.Equal(0.01, area.BottomRight.Longitude, 9);
			Assert.Equal(30, area.Angle);
		}

		[Fact]
		public void Mouse_LeftDragMovesTheAreaAndRightDoesNot()
		{
			_engine.MouseDown(10, 10, MouseButton.Right);
			_engine.MouseMove(30, 10, MouseButton.Right);
			_engine.MouseUp(30, 10, MouseButton.Right);
			AssertCentre(0, 0);
			_engine.MouseDown(10, 10, MouseButton.Left);
			// The left drag moves 20 pixels right and 10 up, so the centre moves -0.002 in
			// longitude and -0.001 in latitude; the move after MouseUp must not move it further.
			_engine.MouseMove(30, 0, MouseButton.Left);
			_engine.MouseUp(30, 0, MouseButton.Left);
			_engine.MouseMove(60, 0, MouseButton.Left);
			AssertCentre(-0.001, -0.002);
		}

		[Fact]
		public void NewPosition_MovesTheCentreOnlyWhenZoomToItOrTracking()
		{
			_engine.MapPositionTrackingMode = MapPositionTrackingModes.None;
			// With tracking off and no zoom to the fix, NewPosition still returns true but the
			// centre stays put.
			Assert.True(_engine.NewPosition(0, false, new GPSData(new GeoPosition(1, 2)), true));
			AssertCentre(0, 0);
			_engine.NewPosition(0, true, new GPSData(new GeoPosition(41.4, 2.17)), true);
			AssertCentre(41.4, 2.17);
			_engine.NewPosition(0, true, new Telemetry(new GeoPosition(-33.9, 151.2)), true);
			AssertCentre(-33.9, 151.2);
		}

		[Fact]
		public void ReadNMEA_MovesTheCentreOnAFixWhileTracking()
		{
			_engine.MapPositionTrackingMode = MapPositionTrackingModes.Center;
			_engine.ReadNMEA("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47");
			// 4807.038 N is 48 degrees plus 7.038 minutes, 48.1173, and 01131.000 E is 11 plus 31
			// minutes, about 11.516667.
			AssertCentre(48.1173, 11.516667);
			// The RMC status V marks no valid fix, so the centre stays at the GGA position.
			_engine.ReadNMEA("$GPRMC,123520,V,3345.000,S,07030.000,W,022.4,084.4,230394,003.1,W*6A");
			AssertCentre(48.1173, 11.516667);
		}

		[Fact]
		public void MapHeading_IsSetAndRead()
		{
			_engine.MapHeading = 350;
			Assert.Equal(350, _engine.MapHeading);
		}

		[Fact]
		public void AddFleetElement_AddsNewIdsAndFindsARepeatedOne()
		{
			bool mainModified = false;
			Assert.Equal(0, _engine.AddFleetElement(1, "EA3ABC", ref mainModified));
			Assert.True(mainModified);
			Assert.Equal(1, _engine.AddFleetElement(1, "EA3XYZ", ref mainModified));
			// A repeat is matched by the second argument, not the first: it returns the earlier
			// index 0, clears mainModified and adds nothing.
			Assert.Equal(0, _engine.AddFleetElement(2, "EA3ABC", ref mainModified));
			Assert.False(mainModified);
			Assert.Equal(2, _engine.FleetElementCount);
		}

		[Fact]
		public void Pan_MovesTheViewByPixels()
		{
			// At 0.0001 degrees per pixel, 100 pixels in x move longitude by -0.01 and -50 in y
			// move latitude by -0.005.
			_engine.Pan(100, -50);
			AssertCentre(-0.005, -0.01);
		}

		[Fact]
		public void MapZoom_ScalesTheVisibleArea()
		{
			_engine.MapZoom = 50;
			Assert.Equal(50, _engine.MapZoom);
			var area = Repaint();
			// Zoom 50 gives twice the starting width of 0.02 degrees.
			Assert.Equal(0.04, area.BottomRight.Longitude - area.TopLeft.Longitude, 9);
		}

		[Fact]
		public void MapViewMode_Needs3DMapWhichRaisesMapLoaded()
		{
			int loaded = 0;
			_engine.MapLoaded += () => loaded++;
			// View3D throws until a 3D map opens; a missing file returns false without MapLoaded,
			// and the test assembly's own path serves as an existing file.
			Assert.Throws<CalvoroGPSEngineException>(() => _engine.MapViewMode = MapViewModes.View3D);
			Assert.False(_engine.ExecuteCommand(CalvoroGPSEngineCommand.Command_Open_3D_Map, "missing.map"));
			Assert.Equal(0, loaded);
			Assert.True(_engine.ExecuteCommand(CalvoroGPSEngineCommand.Command_Open_3D_Map, typeof(CalvoroGPSEngineTests).Assembly.Location));
			Assert.Equal(1, loaded);
			_engine.MapViewMode = MapViewModes.View3D;
			Assert.Equal(MapViewModes.View3D, _engine.MapViewMode);
			Assert.True(_engine.ExecuteCommand(CalvoroGPSEngineCommand.Command_Change_3D_View_Mode, null));
			Assert.Equal(MapViewModes.View2D, _engine.MapViewMode);
		}

		[Fact]
		public void MapAngle3D_ThrowsIn2DAndIsSetIn3D()
		{
			Assert.Throws<CalvoroGPSEngineException>(() => _engine.MapAngle3D = 30);
			_engine.ExecuteCommand(CalvoroGPSEngineCommand.Command_Open_3D_Map, typeof(CalvoroGPSEngineTests).Assembly.Location);
			_engine.MapViewMode = MapViewModes.View3D;
			_engine.MapAngle3D = 30;
			Assert.Equal(30, _engine.MapAngle3D);
		}

		[Fact]
		public void MapPositionTrackingMode_IsSetByPropertyAndCommand()
		{
			_engine.MapPositionTrackingMode = MapPositionTrackingModes.ViewFront;
			Assert.Equal(MapPositionTrackingModes.ViewFront, _engine.MapPositionTrackingMode);
			_engine.ExecuteCommand(CalvoroGPSEngineCommand.Command_Des_Activate_Traking, null);
			Assert.Equal(MapPositionTrackingModes.None, _engine.MapPositionTrackingMode);
		}

		[Fact]
		public void CenterMapTo_MovesTheCentre()
		{
			_engine.CenterMapTo(new GeoPosition(41.4, 2.17));
			AssertCentre(41.4, 2.17);
		}

		[Fact]
		public void Invalidate_IsRaisedOnAChange()
		{
			int invalidated = 0;
			_engine.Invalidate += () => invalidated++;
			_engine.Pan(1, 1);
			Assert.Equal(1, invalidated);
		}

		[Fact]
		public void Distance_IsTheWGS84Geodesic()
		{
			GeoPosition flindersPeak = new GeoPosition(-(37 + 57 / 60.0 + 3.7203 / 3600), 144 + 25 / 60.0 + 29.5244 / 3600);
			GeoPosition buninyong = new GeoPosition(-(37 + 39 / 60.0 + 10.1561 / 3600), 143 + 55 / 60.0 + 35.3839 / 3600);
			// Degrees, minutes and seconds become decimal degrees with south negated; the WGS84
			// result must match to 0.001 m, and algorithm value 1 yields -1.
			Assert.Equal(54972.271, _engine.Distance(flindersPeak, buninyong, CalvoroGPSEngineDistanceAlgorithm.ALGDIST_ELIPSOIDE_WGS84), 0.001);
			Assert.Equal(-1, _engine.Distance(flindersPeak, buninyong, (CalvoroGPSEngineDistanceAlgorithm)1));
		}
	}
}
