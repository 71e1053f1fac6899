/*
 * Registered with DependencyService as the ISqLiteFactory; each call opens a new connection, and
 * sqlite-net creates the database file when it is absent.
 */
using System;
using System.IO;
using Mobile.Contracts;
using Mobile.Services;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(SqLiteFactory))]

namespace Mobile.Services
{
    /// <summary>
    /// Keeps the databases in the app's local data folder.
    /// </summary>
    public class SqLiteFactory : ISqLiteFactory
    {
        public SQLiteConnection CreateConnection(string dbName)
        {
            // The Create option makes the folder on first run if it is missing.
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            return new SQLiteConnection(Path.Combine(folder, dbName));
        }
    }
}
