// Stand-in for the phone: starts the head's MainLauncher activity and runs until its input ends.
// ADSMARKET_HOST, the server's address, points the app at a server on this machine.
using System;
using System.Threading;
using MyAdsPoster.Controllers;

string host = Environment.GetEnvironmentVariable("ADSMARKET_HOST");
if (!string.IsNullOrEmpty(host))
    DBController.Host = host;
Android.App.ActivityThread.Launch(typeof(Braneno.Droid.MainActivity).Assembly);
while (Console.In.Peek() >= 0)
    Thread.Sleep(200);
