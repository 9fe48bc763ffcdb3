using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App.SystemFramework;
using Microsoft.Data.Sqlite;
using Npgsql;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DTSInterface.Tests
{
    /// <summary>
    /// The two ends that DoExport joins, as the tests' App.config names them: the head-office
    /// server (PostgreSQL here) and the local file under Application.StartupPath (SQLite here).
    /// </summary>
    static class Databases
    {
        public static string LocalFile => Path.Combine(Application.StartupPath, "DB", AppConfig.pAccessDBName1);

        /// <summary>Makes the local file anew, with the empty tables of db/pos.sql.</summary>
        public static void NewLocalFile()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LocalFile));
            File.Delete(LocalFile);
            using (var local = new SqliteConnection("Data Source=" + LocalFile + ";Pooling=False"))
            {
                local.Open();
                Run(local, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pos.sql")));
            }
        }

        /// <summary>Makes the server table anew, holding these rows.</summary>
        public static void ServerTable(string name, string columns, params object[][] rows)
        {
            var settings = new NpgsqlConnectionStringBuilder { Host = AppConfig.pSQLSvrName, Database = AppConfig.pSQLDBName, Username = AppConfig.pSQLUserName, Password = AppConfig.pSQLUserPassword };
            using (var server = new NpgsqlConnection(settings.ConnectionString))
            {
                server.Open();
                Run(server, "drop table if exists " + name + "; create table " + name + " (" + columns + ")");
                foreach (object[] row in rows)
                    using (NpgsqlCommand insert = server.CreateCommand())
                    {
                        insert.CommandText = "insert into " + name + " values (" + string.Join(", ", row.Select((value, i) => "@p" + i)) + ")";
                        for (int i = 0; i < row.Length; i++)
                            insert.Parameters.AddWithValue("p" + i, row[i] ?? DBNull.Value);
                        insert.ExecuteNonQuery();
                    }
            }
        }

        /// <summary>The rows of a local table in the order they went in, nulls as null.</summary>
        public static List<object[]> LocalRows(string table)
        {
            var rows = new List<object[]>();
            using (var local = new SqliteConnection("Data Source=" + LocalFile + ";Mode=ReadOnly;Pooling=False"))
            using (SqliteCommand query = local.CreateCommand())
            {
                local.Open();
                query.CommandText = "select * from \"" + table + "\" order by rowid";
                using (SqliteDataReader reader = query.ExecuteReader())
                    while (reader.Read())
                        rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? null : reader.GetValue(i)).ToArray());
            }
            return rows;
        }

        /// <summary>
        /// Runs an export and gives the text of each message box that it showed. A second thread
        /// reads each box and closes it, so that the test waits for no one.
        /// </summary>
        public static List<string> Boxes(Action export)
        {
            var texts = new List<string>();
            var seen = new HashSet<Form>();
            bool done = false;
            var watcher = new Thread(() =>
            {
                while (!Volatile.Read(ref done))
                {
                    Form[] open;
                    try
                    {
                        open = Application.OpenForms.Cast<Form>().Where(f => f.IsHandleCreated && f.Visible).ToArray();
                    }
                    catch (InvalidOperationException)
                    {
                        continue; // a box opened or closed meanwhile
                    }
                    foreach (Form box in open)
                        if (seen.Add(box))
                        {
                            texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                            box.BeginInvoke((Action)box.Close);
                        }
                    Thread.Sleep(20);
                }
            });
            watcher.Start();
            try
            {
                export();
            }
            finally
            {
                Volatile.Write(ref done, true);
                watcher.Join();
            }
            return texts;
        }

        private static void Run(DbConnection connection, string sql)
        {
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }
    }
}
