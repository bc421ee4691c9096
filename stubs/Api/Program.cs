// Stand-in for the app's web API: listens at CALRORO_API (default http://localhost:5080/) until stopped.
using System;
using System.Threading;

var baseUri = Environment.GetEnvironmentVariable("CALRORO_API") ?? "http://localhost:5080/";
new CalroRo.Api.ApiServer(baseUri).Start();
Console.WriteLine("API stand-in listening at " + baseUri + " (Ctrl+C stops it)");
Thread.Sleep(Timeout.Infinite);
