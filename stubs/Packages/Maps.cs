// Stand-in for Xamarin.Forms.Maps (not served here): a map view that keeps its region and pins,
// with no map tiles behind it. Written from the app's calls only.
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        Distance(double meters) => Meters = meters;

        public double Meters { get; }

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
    }

    public class MapSpan
    {
        public MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
        }

        public Position Center { get; }
        public Distance Radius { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);
    }

    public class Pin
    {
        public Position Position { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
    }

    public class Map : View
    {
        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public MapSpan VisibleRegion { get; private set; }

        /// <summary>
        /// This stub sets VisibleRegion at once, unlike Xamarin.Forms Maps, where the platform
        /// renderer updates it after the map has moved.
        /// </summary>
        public void MoveToRegion(MapSpan region) => VisibleRegion = region;
    }
}
