namespace GalroVik
{
	/// <summary>
	/// The values are the engine's numeric command codes and must match the native side; they are
	/// not sequential, so never renumber them.
	/// </summary>
	public enum CalvoroGPSEngineCommand
	{
		Menu_Separator = 10,
	
		Command_View_Panning = 105,  // MANO
		Command_Change_3D_View_Mode = 269,

		Command_View_Rotating = 142,  // Rotar
		
		Map_Rotate_Left = 145, // Antihorario
		Map_Rotate_Right = 146, // Horario
		
		Map_Zoom_Increase = 101,
		Map_Zoom_Decrease = 102,
		
		Map_3D_Angle_Increase = 1357, // INCREMENTAR ANGULO CUANDO VISTA 3D   
        Map_3D_Angle_Decrease = 1358, // DEC REMENTAR ANGULO CUANDO VISTA 3D
        

        Command_GPS_Activate = 201,

        Command_Center_Screen = 106,

        Command_Zoom_200 = 119,
        Command_Zoom_100 = 120,
        Command_Zoom_75 = 124,
        Command_Zoom_50 = 121,
        Command_Zoom_25 = 122,

         Command_Autozoom = 270,


        Command_Open_Wpt = 402,  // Obrir WPT

         Command_View_Rotating3D = 180,
         Command_Open_3D_Map = 601,

         Command_Close_Maps = 302, // Tancar mapa
         Command_Close_All = 503, // Tancar tot

         Command_NightVision = 129,

         Map_Center_GPS_ViewFront = 217,
         Map_Center_GPS_Center = 216,
         Map_Center_GPS_End10 = 218,
         Map_Center_GPS_Nothing = 219,

         /// <summary>
         /// Leaves GPS-follow mode, so the map stays fixed.
         /// </summary>
         Command_Des_Activate_Traking = 202, // Mapa fijo (se sale de modo seguimiento gps)


         Command_GPS_Recenter = 2512,
    }
}
