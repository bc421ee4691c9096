// Stand-in for Plugin.AzurePushNotifications (not served here): a plain stand-in with no
// notification hub behind it; registering sends nothing.
namespace Plugin.AzurePushNotifications
{
    public static class PushNotificationCredentials
    {
        public static string[] Tags { get; set; }
        public static string GoogleApiSenderId { get; set; }
        public static string AzureNotificationHubName { get; set; }
        public static string AzureListenConnectionString { get; set; }
    }

    public class AzurePushNotifications
    {
        public void RegisterForAzurePushNotification() { }
    }

    public static class CrossAzurePushNotifications
    {
        public static AzurePushNotifications Current { get; } = new AzurePushNotifications();
    }
}
