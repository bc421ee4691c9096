// Stand-in for Plugin.Connectivity (not served here): the network state, switched by the phone
// stand-in, which raises ConnectivityChanged when it changes. Written from the app's calls only.
using System;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}

namespace Plugin.Connectivity
{
    public class Connectivity
    {
        bool _isConnected = true;

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public bool IsConnected
        {
            get => _isConnected;
            set
            {
                if (_isConnected == value) return;
                _isConnected = value;
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = value });
            }
        }
    }

    public static class CrossConnectivity
    {
        public static Connectivity Current { get; set; } = new Connectivity();
    }
}
