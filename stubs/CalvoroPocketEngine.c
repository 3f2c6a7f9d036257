/*
 * Stand-in for the native map engine CalvoroPocketEngine.dll, which can't be had here. It draws
 * nothing: it keeps each visor's state (centre, last GPS position, zoom, heading, 3D mode and
 * angle, fleet) and answers every entry point that GalroVik calls from that state. Export names
 * are written with '!' for '@' and put right by fixnames.py after the link.
 */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* SDK and VISOR stand for the parts that the export names share. */
#define SDK "!TCalvoroGPSEngineSDKInterface!!SA"
#define VISOR "PAVTVisor_CalvoroGPSPocket!!"
#define API(ret, name, label, args) ret name args __asm__("\"" label "\""); ret name args

typedef void *(*InvalidateCallBack)(void *data, int update_now);

typedef struct { int left, top, right, bottom; } TRectIG;

typedef struct
{
	InvalidateCallBack invalidate;
	double lat, lon, gps_lat, gps_lon, zoom;
	float heading, angle3d;
	int mode3d, map3d, dragging, drag_x, drag_y, fleet_count;
	char **fleet;
} Visor;

static int tracking_mode, autozoom;

static void changed(Visor *v)
{
	v->invalidate(v, 1);
}

static void new_position(Visor *v, double lat, double lon, int zoom_to_it)
{
	v->gps_lat = lat;
	v->gps_lon = lon;
	if (zoom_to_it || tracking_mode != 0)
	{
		v->lat = lat;
		v->lon = lon;
	}
	changed(v);
}

API(Visor *, CreaVisor, "?CreaVisor" SDK VISOR "P6APAXPAX_N!Z!Z", (InvalidateCallBack invalidate))
{
	Visor *v = calloc(1, sizeof(Visor));
	v->invalidate = invalidate;
	v->zoom = 100;
	v->angle3d = 45;
	return v;
}

API(void, DestruyeVisor, "?DestruyeVisor" SDK "X" VISOR "!Z", (Visor *v))
{
	for (int i = 0; i < v->fleet_count; i++)
		free(v->fleet[i]);
	free(v->fleet);
	free(v);
}

API(void, RepintateI, "?RepintateI" SDK "X" VISOR "AAVIDC!!PAVTRectIG!!_NAAN444!Z",
	(Visor *v, void *idc, TRectIG rect, int fast_panning, double *top, double *left, double *bottom, double *right))
{
	double half_w = (rect.right - rect.left) * 0.005 / v->zoom, half_h = (rect.bottom - rect.top) * 0.005 / v->zoom;
	*top = v->lat + half_h;
	*bottom = v->lat - half_h;
	*left = v->lon - half_w;
	*right = v->lon + half_w;
}

API(void, Desplaza, "?Desplaza" SDK "X" VISOR "HH!Z", (Visor *v, int x, int y))
{
	v->lon -= x * 0.01 / v->zoom;
	v->lat += y * 0.01 / v->zoom;
	changed(v);
}

API(void, MouseDown, "?MouseDown" SDK "X" VISOR "HHH!Z", (Visor *v, int x, int y, int pulsado))
{
	if (pulsado == 1)
	{
		v->dragging = 1;
		v->drag_x = x;
		v->drag_y = y;
	}
}

API(void, MouseMove, "?MouseMove" SDK "X" VISOR "HHH!Z", (Visor *v, int x, int y, int pulsado))
{
	if (v->dragging && pulsado == 1)
	{
		Desplaza(v, x - v->drag_x, y - v->drag_y);
		v->drag_x = x;
		v->drag_y = y;
	}
}

API(void, MouseUp, "?MouseUp" SDK "X" VISOR "HHH!Z", (Visor *v, int x, int y, int pulsado))
{
	if (pulsado == 1)
		v->dragging = 0;
}

API(int, Nuevo_Punto_Moving_Map, "?Nuevo_Punto_Moving_Map" SDK "_N" VISOR "H_NABVTDatosGPSActual!!1!Z",
	(Visor *v, int nmov, int zoom_to_it, const double *datos, int ultimo))
{
	new_position(v, datos[0], datos[1], zoom_to_it);
	return 1;
}

/* Degrees from an NMEA ddmm.mmmm (or dddmm.mmmm) field and its hemisphere, one of letters, the
 * second of which is negative; 0 when either is not valid. */
static int nmea_degrees(const char *value, const char *hemisphere, const char *letters, double *degrees)
{
	if (!*value || strlen(hemisphere) != 1 || !strchr(letters, *hemisphere))
		return 0;
	double v = atof(value), whole = floor(v / 100);
	*degrees = (whole + (v - whole * 100) / 60) * (*hemisphere == letters[1] ? -1 : 1);
	return 1;
}

API(void, LeeNuevoPunto_NMEA, "?LeeNuevoPunto_NMEA" SDK "X" VISOR "PBD!Z", (Visor *v, const char *msg))
{
	char buffer[256], *fields[20] = { buffer };
	int count = 1, at;
	double lat, lon;
	snprintf(buffer, sizeof buffer, "%s", msg);
	buffer[strcspn(buffer, "*\r\n")] = 0;
	for (char *c = buffer; *c && count < 20; c++)
		if (*c == ',')
		{
			*c = 0;
			fields[count++] = c + 1;
		}
	if (strlen(fields[0]) != 6 || fields[0][0] != '$')
		return;
	if (!strcmp(fields[0] + 3, "GGA") && count > 6 && *fields[6] && strcmp(fields[6], "0"))
		at = 2;
	else if (!strcmp(fields[0] + 3, "RMC") && count > 6 && !strcmp(fields[2], "A"))
		at = 3;
	else
		return;
	if (nmea_degrees(fields[at], fields[at + 1], "NS", &lat) && nmea_degrees(fields[at + 2], fields[at + 3], "EW", &lon))
		new_position(v, lat, lon, 0);
}

API(void, Heading, "?Heading" SDK "X" VISOR "AAM_N!Z", (Visor *v, float *ang, int set))
{
	if (!set)
	{
		*ang = v->heading;
		return;
	}
	v->heading = *ang;
	changed(v);
}

API(int, anyade_elemento_flota, "?anyade_elemento_flota" SDK "H" VISOR "HPADAA_N!Z",
	(Visor *v, int npuerto, const char *id_aprs, int *modif_ppal))
{
	*modif_ppal = 0;
	for (int i = 0; i < v->fleet_count; i++)
		if (!strcmp(v->fleet[i], id_aprs))
			return i;
	v->fleet = realloc(v->fleet, (v->fleet_count + 1) * sizeof(char *));
	v->fleet[v->fleet_count] = strdup(id_aprs);
	*modif_ppal = 1;
	changed(v);
	return v->fleet_count++;
}

API(int, numero_elementos_flota, "?numero_elementos_flota" SDK "H" VISOR "!Z", (Visor *v))
{
	return v->fleet_count;
}

API(void, Zoom, "?Zoom" SDK "X" VISOR "AAN_N!Z", (Visor *v, double *zoom, int set))
{
	if (!set)
	{
		*zoom = v->zoom;
		return;
	}
	v->zoom = *zoom;
	changed(v);
}

API(int, Mode3D, "?Mode3D" SDK "H" VISOR "AAH_N!Z", (Visor *v, int *view, int set))
{
	if (!set)
	{
		*view = v->mode3d;
		return 0;
	}
	if (*view == 1 && !v->map3d)
		return -1;
	v->mode3d = *view;
	changed(v);
	return 0;
}

API(int, Map3DAngle, "?Map3DAngle" SDK "H" VISOR "AAM_N!Z", (Visor *v, float *angle, int set))
{
	if (!set)
	{
		*angle = v->angle3d;
		return 0;
	}
	if (!v->mode3d)
		return -1;
	v->angle3d = *angle;
	changed(v);
	return 0;
}

API(int, ModoDesplazaMovingMap, "?ModoDesplazaMovingMap" SDK "XAAH_N!Z", (int *mode, int set))
{
	if (set)
		tracking_mode = *mode;
	else
		*mode = tracking_mode;
	return 0;
}

API(void, CenterMapTo, "?CenterMapTo" SDK "X" VISOR "NN!Z", (Visor *v, double lat, double lon))
{
	v->lat = lat;
	v->lon = lon;
	changed(v);
}

API(void, Autozoom, "?Autozoom" SDK "X_N!Z", (int set))
{
	autozoom = set;
}

/* Command codes are CalvoroGPSEngineCommand's values. */
API(int, Ejecuta_Comanda_Obj_Senyalado, "?Ejecuta_Comanda_Obj_Senyalado" SDK "_N" VISOR "W4TComandasCalvoroGPS!!_NPBDH!Z",
	(Visor *v, int comanda, int escontextual, const char *aux, int milisegs_rep))
{
	FILE *map;
	switch (comanda)
	{
	case 101: Zoom(v, &(double){ v->zoom * 2 }, 1); return 1;
	case 102: Zoom(v, &(double){ v->zoom / 2 }, 1); return 1;
	case 119: Zoom(v, &(double){ 200 }, 1); return 1;
	case 120: Zoom(v, &(double){ 100 }, 1); return 1;
	case 124: Zoom(v, &(double){ 75 }, 1); return 1;
	case 121: Zoom(v, &(double){ 50 }, 1); return 1;
	case 122: Zoom(v, &(double){ 25 }, 1); return 1;
	case 145: Heading(v, &(float){ fmodf(v->heading + 345, 360) }, 1); return 1;
	case 146: Heading(v, &(float){ fmodf(v->heading + 15, 360) }, 1); return 1;
	case 601:
		if (!aux || !(map = fopen(aux, "r")))
			return 0;
		fclose(map);
		v->map3d = 1;
		return 1;
	case 269: return v->map3d && Mode3D(v, &(int){ !v->mode3d }, 1) == 0;
	case 1357: return Map3DAngle(v, &(float){ v->angle3d + 5 }, 1) == 0;
	case 1358: return Map3DAngle(v, &(float){ v->angle3d - 5 }, 1) == 0;
	case 302:
	case 503:
		v->map3d = 0;
		return Mode3D(v, &(int){ 0 }, 1) == 0;
	case 202:
	case 219: tracking_mode = 0; return 1;
	case 218: tracking_mode = 1; return 1;
	case 217: tracking_mode = 2; return 1;
	case 216: tracking_mode = 3; return 1;
	case 2512: CenterMapTo(v, v->gps_lat, v->gps_lon); return 1;
	case 270: autozoom = !autozoom; return 1;
	default: return 0;
	}
}

/* Geodesic distance in metres on the WGS84 ellipsoid by Vincenty's inverse formula. */
API(double, Distancia, "?Distancia" SDK "NNNNNH!Z", (double lat1, double lon1, double lat2, double lon2, int algorithm))
{
	const double a = 6378137, f = 1 / 298.257223563, b = a * (1 - f), rad = M_PI / 180;
	double u1 = atan((1 - f) * tan(lat1 * rad)), u2 = atan((1 - f) * tan(lat2 * rad)), l = (lon2 - lon1) * rad, lambda = l, previous;
	double sin_s, cos_s, sigma, cos2_a, cos_2sm;
	int iterations = 0;
	if (algorithm != 3)
		return -1;
	do
	{
		double sin_l = sin(lambda), cos_l = cos(lambda);
		sin_s = hypot(cos(u2) * sin_l, cos(u1) * sin(u2) - sin(u1) * cos(u2) * cos_l);
		if (sin_s == 0)
			return 0;
		cos_s = sin(u1) * sin(u2) + cos(u1) * cos(u2) * cos_l;
		sigma = atan2(sin_s, cos_s);
		double sin_a = cos(u1) * cos(u2) * sin_l / sin_s;
		cos2_a = 1 - sin_a * sin_a;
		cos_2sm = cos2_a != 0 ? cos_s - 2 * sin(u1) * sin(u2) / cos2_a : 0;
		double c = f / 16 * cos2_a * (4 + f * (4 - 3 * cos2_a));
		previous = lambda;
		lambda = l + (1 - c) * f * sin_a * (sigma + c * sin_s * (cos_2sm + c * cos_s * (2 * cos_2sm * cos_2sm - 1)));
	} while (fabs(lambda - previous) > 1e-12 && ++iterations < 200);
	double uu = cos2_a * (a * a - b * b) / (b * b);
	double big_a = 1 + uu / 16384 * (4096 + uu * (-768 + uu * (320 - 175 * uu)));
	double big_b = uu / 1024 * (256 + uu * (-128 + uu * (74 - 47 * uu)));
	double delta = big_b * sin_s * (cos_2sm + big_b / 4 * (cos_s * (2 * cos_2sm * cos_2sm - 1)
		- big_b / 6 * cos_2sm * (4 * sin_s * sin_s - 3) * (4 * cos_2sm * cos_2sm - 3)));
	return b * big_a * (sigma - delta);
}
