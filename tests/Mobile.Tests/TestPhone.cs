using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Host;
using SmsGateway;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mobile.Tests
{
    /// <summary>
    /// Starts the app on the stand-in phone, with a data folder of its own, so each test begins on
    /// a first run.
    /// </summary>
    static class TestPhone
    {
        public static Phone Start()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("mobile-tests").FullName);
            var phone = new Phone(TextWriter.Null);
            phone.Start();
            return phone;
        }

        /// <summary>
        /// Points the app at a free local port; with account lines, a gateway stand-in serves it.
        /// </summary>
        public static Gateway PointAtGateway(TextWriter console = null, params string[] accounts)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Environment.SetEnvironmentVariable("SMS_GATEWAY_URL", $"http://127.0.0.1:{port}/");
            if (accounts.Length == 0) return null;
            var gateway = new Gateway(port, accounts, console ?? TextWriter.Null);
            gateway.Start();
            return gateway;
        }

        /// <summary>
        /// Opens the Account page from the menu and types the fields given.
        /// </summary>
        public static void OpenAccount(Phone phone, string userName, string password, string sender)
        {
            phone.Tap("menu.png");
            phone.Tap("Settings");
            Xunit.Assert.True(phone.WaitFor("=== Account ==="));
            phone.Type("UserName:", userName);
            phone.Type("Password:", password);
            phone.Type("Sender:", sender);
        }
    }
}
