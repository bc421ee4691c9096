namespace CalroRo.Mobile.Views
{
    /// <summary>
    /// A platform's network service, fetched from DependencyService.
    /// </summary>
    public interface INetworkConnection { }
}
