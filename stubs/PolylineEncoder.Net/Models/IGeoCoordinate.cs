// Small working replacement of the polyline encoder library (not the real library), written from the app's calls.
namespace PolylineEncoder.Net.Models
{
    public interface IGeoCoordinate
    {
        double Latitude { get; }
        double Longitude { get; }
    }
}
