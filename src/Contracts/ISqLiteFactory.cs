/*
 * Contract for creating a SQLite connection from a given database name.
 */
using SQLite;

namespace Mobile.Contracts
{
    public interface ISqLiteFactory
    {
        SQLiteConnection CreateConnection(string dbName);
    }
}
