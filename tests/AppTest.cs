using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CalroRo.Mobile.Global;
using CalroRo.Mobile.Models;
using Plugin.RestClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalroRo.Tests
{
    /// <summary>
    /// Starts the API stand-in once, on a free loopback port that CALRORO_API names, and gives
    /// each test a new phone with its own stored properties.
    /// </summary>
    public abstract class AppTest
    {
        protected static readonly string ApiUri;
        static readonly Api.ApiServer Api;
        protected Phone.Phone Phone;
        readonly string _propertiesFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

        static AppTest()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var uri = $"http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();
            Environment.SetEnvironmentVariable("CALRORO_API", uri);
            Api = new Api.ApiServer(uri);
            Api.Start();
            ApiUri = uri;
        }

        protected string Start(bool online = true)
        {
            Phone = new Phone.Phone(_propertiesFile);
            return Phone.Start(online);
        }

        protected string Do(params string[] commands) => commands.Select(Phone.Do).ToList().Last();

        // The commands with the API stopped, as when the phone can't reach it.
        protected string WithApiDown(params string[] commands)
        {
            Api.Stop();
            try { return Do(commands); }
            finally { Api.Start(); }
        }

        protected object Property(string key) => Phone.App.Properties.TryGetValue(key, out var value) ? value : null;

        // From the login page; remember-me is checked there unless tapped.
        protected string LogIn(string email, string password, bool remember = true)
        {
            Do("type 1 " + email, "type 2 " + password);
            if (!remember)
                Do("tap 3");
            return Do("tap 4");
        }

        // An account made through the API, as the register page makes it.
        protected static string NewAccount(string password = "secret")
        {
            var email = Guid.NewGuid().ToString("N") + "@example.com";
            var form = new Dictionary<string, string> { ["first_name"] = "Jean", ["last_name"] = "Dupont", ["phone"] = "0690112233", ["email"] = email, ["password"] = password };
            Task.Run(() => RestClient<RegisterModel>.PostDataAsync(SharedData.AddClientApi, form.ToList())).Wait();
            return email;
        }
    }
}
