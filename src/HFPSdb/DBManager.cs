using System;
using System.Collections.Generic;
using System.IO;
using SQLite;

namespace HFPSdb
{
    /// <summary>
    /// The app's local SQLite store (HFPSdb), one table per type, in the local application data folder.
    /// </summary>
    public class DBManager<T> where T : new()
    {
        static DBManager<T> _instance;

        readonly SQLiteConnection _connection;

        public static DBManager<T> Instance => _instance ?? (_instance = new DBManager<T>());

        DBManager()
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            _connection = new SQLiteConnection(Path.Combine(folder, "HFPSdb.db3"));
            _connection.CreateTable<T>();
        }

        public List<T> GetAll() => _connection.Table<T>().ToList();

        public int Insert(T item) => _connection.Insert(item);

        public int DeleteAll() => _connection.DeleteAll<T>();
    }
}
