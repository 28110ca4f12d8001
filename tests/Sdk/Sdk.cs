using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BackEnd;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The BackEnd server stand-in started in-process once, on a free port, and the SDK initialised against it.
    // Tests that use the SDK join the collection "BackEnd" (the SDK is a singleton acting for one gamer at a time).
    public static class Sdk
    {
        public static readonly Backend Backend;
        public static readonly string Url;

        static Sdk()
        {
            // The SDK keeps its access token in PlayerPrefs, so it gets its own directory before
            // it is initialised.
            Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", Path.Combine(Path.GetTempPath(), "sdk-tests-" + Guid.NewGuid().ToString("N")));
            PlayerPrefs.Reload();
            // Port 0 lets the system pick a free port. The probe is stopped so the server can bind
            // it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new BackendServer.Server().Start(port);
            Url = "http://127.0.0.1:" + port + "/";
            // Set so that a game booted in this process finds the same server.
            Environment.SetEnvironmentVariable("BACKEND_URL", Url);
            Backend = Backend.Initialize("test-app", "test-signature-key", "test-hash");
        }

        // Signs up a new gamer (with that nickname) and logs in; the SDK then acts for this gamer. Returns the id.
        public static string NewGamer(string nickname = null)
        {
            // A unique id avoids the 409 a repeated sign-up gets.
            string id = "gamer-" + Guid.NewGuid().ToString("N");
            Assert.True(Backend.BMember.customSignUp(id, "pw").IsSuccess());
            if (nickname != null)
                Assert.True(Backend.BMember.CreateNickname(false, nickname).IsSuccess());
            return id;
        }

        public static void LoginAs(string id)
        {
            Assert.True(Backend.BMember.customLogin(id, "pw").IsSuccess());
        }

        // Starts an async SDK call and waits for its callback.
        public static BackendReturnObject Wait(Action<FinishChecker.isCompleted> call)
        {
            BackendReturnObject result = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // The callback may arrive on another thread; the event waits up to 10 s for it.
            call(BRO => { result = BRO; done.Set(); });
            Assert.True(done.WaitOne(10000), "the async call did not call back");
            return result;
        }
    }
}
