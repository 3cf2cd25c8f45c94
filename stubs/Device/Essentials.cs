// Stand-in for Xamarin.Essentials Connectivity (a device): network access from the machine's own interfaces.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        static event EventHandler<ConnectivityChangedEventArgs> Changed;

        /// <summary>
        /// Here any non-loopback interface that is up counts as Internet. Xamarin.Essentials can
        /// also report Local or ConstrainedInternet.
        /// </summary>
        public static NetworkAccess NetworkAccess =>
            NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                ? NetworkAccess.Internet : NetworkAccess.None;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
                if (Changed == null) NetworkChange.NetworkAddressChanged += OnAddressChanged;
                Changed += value;
            }
            remove
            {
                Changed -= value;
                if (Changed == null) NetworkChange.NetworkAddressChanged -= OnAddressChanged;
            }
        }

        static void OnAddressChanged(object sender, EventArgs e) =>
            Changed?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess));
    }
}
