using System;
using System.IO;
using Host;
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
    }
}
