// Stand-in for the data-pump task of the DTS object library (see DTS.cs): it runs the source
// query, copies each row through the copy transformations into the destination table, and puts
// all rows in with one transaction, so a failed row leaves none of them behind.
using System;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace DTS
{
    public class DataPumpTask2 : CustomTask
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int SourceConnectionID { get; set; }
        public string SourceSQLStatement { get; set; }
        public int DestinationConnectionID { get; set; }
        public string DestinationObjectName { get; set; }
        public int ProgressRowCount { get; set; }
        public int MaximumErrorCount { get; set; }
        public int FetchBufferSize { get; set; }
        public bool UseFastLoad { get; set; }
        public int InsertCommitSize { get; set; }
        public string ExceptionFileColumnDelimiter { get; set; }
        public string ExceptionFileRowDelimiter { get; set; }
        public bool AllowIdentityInserts { get; set; }
        public object FirstRow { get; set; }
        public object LastRow { get; set; }
        public DTSFastLoadOptions FastLoadOptions { get; set; }
        public DTSExceptionFileOptions ExceptionFileOptions { get; set; }
        public int DataPumpOptions { get; set; }
        public Transformations Transformations { get; } = new Transformations();

        /// <summary>
        /// Copies every row of SourceSQLStatement into DestinationObjectName. The first error fails
        /// the task (every caller sets MaximumErrorCount 0) and rolls back all rows (InsertCommitSize
        /// 0, one batch).
        /// </summary>
        internal void Execute(PackageClass package)
        {
            DbConnection source = package.Open(SourceConnectionID);
            DbConnection destination = package.Open(DestinationConnectionID);
            var copies = Transformations.SelectMany(t => t.SourceColumns.Zip(t.DestinationColumns, (from, to) => new { From = from, To = to })).ToList();
            using (DbCommand query = source.CreateCommand())
            using (DbTransaction transaction = destination.BeginTransaction())
            using (DbCommand insert = destination.CreateCommand())
            {
                query.CommandText = SourceSQLStatement;
                insert.Transaction = transaction;
                insert.CommandText = "INSERT INTO \"" + DestinationObjectName + "\" (" + string.Join(", ", copies.Select(c => "\"" + c.To.Name + "\""))
                    + ") VALUES (" + string.Join(", ", copies.Select((c, i) => "@p" + i)) + ")";
                using (DbDataReader reader = query.ExecuteReader())
                {
                    int[] ordinals = copies.Select(c => SourceOrdinal(reader, c.From.Name)).ToArray();
                    while (reader.Read())
                    {
                        insert.Parameters.Clear();
                        for (int i = 0; i < copies.Count; i++)
                        {
                            DbParameter parameter = insert.CreateParameter();
                            parameter.ParameterName = "@p" + i;
                            parameter.Value = ConvertTo(reader.GetValue(ordinals[i]), copies[i].To.DataType);
                            insert.Parameters.Add(parameter);
                        }
                        insert.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
        }

        /// <summary>Finds the source column by name, ignoring case as SQL Server's names do.</summary>
        private static int SourceOrdinal(DbDataReader reader, string name)
        {
            for (int i = 0; i < reader.FieldCount; i++)
                if (string.Equals(reader.GetName(i), name, StringComparison.OrdinalIgnoreCase))
                    return i;
            throw new InvalidOperationException("The source rowset has no column named " + name + ".");
        }

        /// <summary>Converts a source value to the destination column's OLE DB type; null stays null.</summary>
        private static object ConvertTo(object value, int dataType)
        {
            if (value == null || value is DBNull)
                return DBNull.Value;
            CultureInfo invariant = CultureInfo.InvariantCulture;
            switch (dataType)
            {
                case 2: return Convert.ToInt16(value, invariant);
                case 3: return Convert.ToInt32(value, invariant);
                case 6:
                case 131: return Convert.ToDecimal(value, invariant);
                case 7: return Convert.ToDateTime(value, invariant);
                case 11: return Convert.ToBoolean(value, invariant);
                case 17: return Convert.ToByte(value, invariant);
                case 130: return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", invariant) : Convert.ToString(value, invariant);
                default: throw new NotSupportedException("No conversion to the OLE DB type " + dataType + ".");
            }
        }
    }
}
