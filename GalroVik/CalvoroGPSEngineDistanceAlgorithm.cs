/*
 * Selects how the native engine measures distance; only a WGS84 ellipsoid option exists.
 */
namespace GalroVik
{
    public enum CalvoroGPSEngineDistanceAlgorithm
    {
        ALGDIST_ELIPSOIDE_WGS84 = 3,
    }
}
