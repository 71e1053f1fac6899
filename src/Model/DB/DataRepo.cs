/*
 * SQLite table row that maps a string primary key to string data.
 */
namespace Mobile.Model.DB
{
    using SQLite;

    public class DataRepo
    {
        [PrimaryKey]
        public string key { get; set; }
        public string Data { get; set; }
    }
}
