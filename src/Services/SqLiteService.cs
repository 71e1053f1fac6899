/*
 * Opens the app's SQLite database file through a platform connection factory and makes sure its
 * tables exist. Each instance owns one connection and is disposed through a using block by its
 * callers. Setup runs on every construction: it creates the DataRepo and Message tables and, when
 * Message is empty, inserts a welcome message marked incoming.
 */
using System;
using Xamarin.Forms;
using Mobile.Contracts;
using Mobile.Model;
using SQLite;
using Mobile.Model.DB;

namespace Mobile.Services
{
    public class SqLiteService : IDisposable
    {
        /// <summary>
        /// Resolves the platform factory from DependencyService.
        /// </summary>
        public SqLiteService()
            : this(DependencyService.Get<ISqLiteFactory>())
        {
        }

        public SqLiteService(ISqLiteFactory factory)           
        {
            Connection = factory.CreateConnection("Mobile.db");
            Setup();
        }

        public SQLiteConnection Connection { get; private set; }

        public void Dispose()
        {
            // Connection is set to null afterwards, so a second Dispose does nothing.
            if (Connection != null)
            {
                if (Connection.IsInTransaction)
                {
                    Connection.Close();
                }
                Connection.Dispose();
                Connection = null;
            }
        }

        private void Setup()
        {   
            Connection.CreateTable<DataRepo>();
            Connection.CreateTable<Message>();
            // Because this runs on every open, deleting all messages brings the welcome message
            // back the next time a service is created.
            if(Connection.Table<Message>().Count() <= 0)
            {
                var msg = new Message()
                {
                     Body = " Hi, you are welcome!\n\n We are glad to have you😊 \n\n Send SMS in the most confinient way, anywhere and pick recipient from your phone book😊 \n\n Use setting screen to configure your account😁",
                    IsIncoming = true
                };
                Connection.Insert(msg);
            }
        }
    }
}
