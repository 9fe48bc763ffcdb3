// Stand-in for the DTS object library of SQL Server 2000, a COM library that can't be had here.
// It holds only the types and members that the DTSInterface classes call, written from those
// callers. Execute really pumps the rows (see DataPumpTask2.Execute): provider "SQLOLEDB" is
// PostgreSQL, SQL Server's stand-in, and provider "Microsoft.Jet.OLEDB.4.0" is an existing SQLite
// file at DataSource, the Access file's stand-in. SQLite has no database password, so the Jet
// password is kept and not used. What the callers only set (priority, lineage, logging,
// transaction options, fast load, exception file, blob options, FirstRow and LastRow) is kept and
// does nothing.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Data.Sqlite;
using Npgsql;

namespace DTS
{
    public enum DTSPackagePriorityClass { DTSPriorityClass_Normal = 2 }
    public enum DTSLineageOptions { DTSLineage_None = 0 }
    public enum DTSIsolationLevel { DTSIsoLevel_ReadCommitted = 4096 }
    public enum DTSRepositoryMetadataOptions { DTSReposMetadata_Default = 0 }
    public enum DTSSQLServerStorageFlags { DTSSQLStgFlag_Default = 0 }
    public enum DTSPackageType { DTSPkgType_Default = 0 }
    public enum DTSStepExecStatus { DTSStepExecStat_Waiting = 1, DTSStepExecStat_Completed = 4 }
    public enum DTSStepExecResult { DTSStepExecResult_Success = 0, DTSStepExecResult_Failure = 1 }
    public enum DTSStepRelativePriority { DTSStepRelativePriority_Normal = 3 }
    public enum DTSFastLoadOptions { DTSFastLoad_CheckConstraints = 2 }
    public enum DTSExceptionFileOptions { DTSExcepFile_SingleFile70 = 1 }
    public enum DTSForceMode { DTSForceMode_Default = 0 }

    public interface _Package
    {
        string Name { get; set; }
        bool WriteCompletionStatusToNTEventLog { get; set; }
        bool FailOnError { get; set; }
        DTSPackagePriorityClass PackagePriorityClass { get; set; }
        int MaxConcurrentSteps { get; set; }
        DTSLineageOptions LineageOptions { get; set; }
        bool UseTransaction { get; set; }
        DTSIsolationLevel TransactionIsolationLevel { get; set; }
        bool AutoCommitTransaction { get; set; }
        DTSRepositoryMetadataOptions RepositoryMetadataOptions { get; set; }
        bool UseOLEDBServiceComponents { get; set; }
        bool LogToSQLServer { get; set; }
        DTSSQLServerStorageFlags LogServerFlags { get; set; }
        bool FailPackageOnLogFailure { get; set; }
        bool ExplicitGlobalVariables { get; set; }
        DTSPackageType PackageType { get; set; }
        Connections Connections { get; }
        Steps Steps { get; }
        Tasks Tasks { get; }
        void Execute();
        void UnInitialize();
    }

    public interface _Package2 : _Package { }

    // CoClass lets `new Package()` make a PackageClass, as the COM library's interop types do.
    [ComImport, Guid("641bbbff-da99-4ceb-bb9b-345f2134ad0f"), CoClass(typeof(PackageClass))]
    public interface Package : _Package { }

    public interface Package2 : _Package2 { }

    public class PackageClass : Package, Package2
    {
        private readonly Dictionary<int, DbConnection> open = new Dictionary<int, DbConnection>();

        public string Name { get; set; }
        public bool WriteCompletionStatusToNTEventLog { get; set; }
        public bool FailOnError { get; set; }
        public DTSPackagePriorityClass PackagePriorityClass { get; set; }
        public int MaxConcurrentSteps { get; set; }
        public DTSLineageOptions LineageOptions { get; set; }
        public bool UseTransaction { get; set; }
        public DTSIsolationLevel TransactionIsolationLevel { get; set; }
        public bool AutoCommitTransaction { get; set; }
        public DTSRepositoryMetadataOptions RepositoryMetadataOptions { get; set; }
        public bool UseOLEDBServiceComponents { get; set; }
        public bool LogToSQLServer { get; set; }
        public DTSSQLServerStorageFlags LogServerFlags { get; set; }
        public bool FailPackageOnLogFailure { get; set; }
        public bool ExplicitGlobalVariables { get; set; }
        public DTSPackageType PackageType { get; set; }
        public Connections Connections { get; } = new Connections();
        public Steps Steps { get; } = new Steps();
        public Tasks Tasks { get; } = new Tasks();

        /// <summary>
        /// Runs every step that is not disabled, whatever status it was given, through the task
        /// its TaskName names. A failed step keeps its error and does not make Execute throw.
        /// </summary>
        public void Execute()
        {
            // Steps run one after another in list order, and FailOnError is never read: a failed
            // step only records its error, where the library ends package execution with an error
            // when FailOnError is set.
            foreach (Step step in Steps.Where(s => !s.DisableStep))
            {
                step.Error = null;
                try
                {
                    DataPumpTask2 task = Tasks.Select(t => t.CustomTask).OfType<DataPumpTask2>().FirstOrDefault(t => t.Name == step.TaskName);
                    if (task == null)
                        throw new InvalidOperationException("The package holds no task named " + step.TaskName + ".");
                    task.Execute(this);
                }
                catch (Exception e)
                {
                    step.Error = e;
                }
                step.ExecutionStatus = DTSStepExecStatus.DTSStepExecStat_Completed;
                step.ExecutionResult = step.Error == null ? DTSStepExecResult.DTSStepExecResult_Success : DTSStepExecResult.DTSStepExecResult_Failure;
            }
        }

        /// <summary>Closes the connections that Execute opened.</summary>
        public void UnInitialize()
        {
            foreach (DbConnection connection in open.Values)
                connection.Dispose();
            open.Clear();
        }

        /// <summary>Opens the connection with this ID once; it stays open until UnInitialize.</summary>
        internal DbConnection Open(int id)
        {
            DbConnection db;
            if (open.TryGetValue(id, out db))
                return db;
            Connection connection = Connections.FirstOrDefault(c => c.ID == id);
            if (connection == null)
                throw new InvalidOperationException("The package holds no connection with ID " + id + ".");
            if (connection.ProviderID == "SQLOLEDB")
                db = new NpgsqlConnection(new NpgsqlConnectionStringBuilder { Host = connection.DataSource, Database = connection.Catalog, Username = connection.UserID, Password = connection.Password, Timeout = connection.ConnectionTimeout }.ConnectionString);
            else if (connection.ProviderID == "Microsoft.Jet.OLEDB.4.0")
                db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = connection.DataSource.Replace('\\', '/'), Mode = SqliteOpenMode.ReadWrite, Pooling = false }.ToString());
            else
                throw new NotSupportedException("No stand-in serves the provider " + connection.ProviderID + ".");
            db.Open();
            open[id] = db;
            return db;
        }
    }

    public class Connection
    {
        public string ProviderID { get; internal set; }
        public string Name { get; set; }
        public int ID { get; set; }
        public bool Reusable { get; set; }
        public bool ConnectImmediate { get; set; }
        public string DataSource { get; set; }
        public string UserID { get; set; }
        public string Password { get; set; }
        public int ConnectionTimeout { get; set; }
        public string Catalog { get; set; }
        public bool UseTrustedConnection { get; set; }
        public bool UseDSL { get; set; }
    }

    public class Connection2 : Connection { }

    public class Connections : List<Connection>
    {
        public Connection New(string ProviderID) => new Connection2 { ProviderID = ProviderID };
    }

    public class Step
    {
        internal Exception Error;

        public string Name { get; set; }
        public string Description { get; set; }
        public DTSStepExecStatus ExecutionStatus { get; set; }
        public DTSStepExecResult ExecutionResult { get; internal set; }
        public string TaskName { get; set; }
        public bool CommitSuccess { get; set; }
        public bool RollbackFailure { get; set; }
        public string ScriptLanguage { get; set; }
        public bool AddGlobalVariables { get; set; }
        public DTSStepRelativePriority RelativePriority { get; set; }
        public bool CloseConnection { get; set; }
        public bool ExecuteInMainThread { get; set; }
        public bool IsPackageDSORowset { get; set; }
        public bool JoinTransactionIfPresent { get; set; }
        public bool DisableStep { get; set; }
        public bool FailPackageOnError { get; set; }

        /// <summary>The error of the step's last run; a step that did not fail gives 0 and empty strings.</summary>
        public void GetExecutionErrorInfo(out int pErrorCode, out string Source, out string Description, out string HelpFile, out int pHelpContext, out string IDofInterfaceWithError)
        {
            pErrorCode = Error == null ? 0 : Error.HResult;
            Source = Error == null ? "" : Error.Source;
            Description = Error == null ? "" : Error.Message;
            HelpFile = "";
            pHelpContext = 0;
            IDofInterfaceWithError = "";
        }
    }

    public class Step2 : Step { }

    public class Steps : List<Step>
    {
        public Step New() => new Step2();

        /// <summary>Counts from 1, as the COM collections do.</summary>
        public Step Item(object Index) => this[Convert.ToInt32(Index, CultureInfo.InvariantCulture) - 1];
    }

    public interface CustomTask { }

    public class Task
    {
        public string Name { get; set; }
        public CustomTask CustomTask { get; internal set; }
    }

    public class Tasks : List<Task>
    {
        public Task New(string ClassName)
        {
            // Any class name but DTSDataPumpTask throws in this stub, where the library also makes
            // other task classes such as DTSExecuteSQLTask and DTSActiveScriptTask.
            if (ClassName != "DTSDataPumpTask")
                throw new NotSupportedException("No stand-in serves the task class " + ClassName + ".");
            return new Task { CustomTask = new DataPumpTask2() };
        }
    }

    public interface Properties { }

    public class Column
    {
        public string Name { get; set; }
        public int Ordinal { get; set; }
        public int Flags { get; set; }
        public int Size { get; set; }
        public int DataType { get; set; }
        public int Precision { get; set; }
        public int NumericScale { get; set; }
        public bool Nullable { get; set; }
    }

    public class Columns : List<Column>
    {
        public Column New(string Name, int Ordinal) => new Column { Name = Name, Ordinal = Ordinal };
    }

    public class Transformation
    {
        public string Name { get; set; }
        public int TransformFlags { get; set; }
        public DTSForceMode ForceSourceBlobsBuffered { get; set; }
        public bool ForceBlobsInMemory { get; set; }
        public int InMemoryBlobSize { get; set; }
        public int TransformPhases { get; set; }
        public Columns SourceColumns { get; } = new Columns();
        public Columns DestinationColumns { get; } = new Columns();
        /// <summary>
        /// Always null in this stub, where the library gives the transformation server's Properties
        /// collection.
        /// </summary>
        public Properties TransformServerProperties { get; }
    }

    public class Transformation2 : Transformation { }

    public class Transformations : List<Transformation>
    {
        public Transformation New(string ProgID)
        {
            // Only the copy transformation exists in this stub. The library offers other
            // transformations as well, such as scripted ones, and those throw here.
            if (ProgID != "DTS.DataPumpTransformCopy")
                throw new NotSupportedException("No stand-in serves the transformation " + ProgID + ".");
            return new Transformation2();
        }
    }
}
