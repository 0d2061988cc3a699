// Small working replacement of the polyline encoder library (not the real library), written from the app's calls.
namespace PolylineEncoder.Net.Models
{
    public class GeoCoordinate : IGeoCoordinate
    {
        public double Latitude { get; }
        public double Longitude { get; }

        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
