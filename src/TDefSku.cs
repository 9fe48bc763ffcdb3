/*
 * Runs a caller-supplied SQL Server query and writes its rows into a local Access table through a
 * DTS package that DoExport builds from scratch on every call. DoExport sets up the package, its
 * SQL Server connection (ID 1), its Jet connection (ID 2) and one step. It then calls Task_Sub1,
 * which builds the data pump task; the five oCustomTask1_Trans_Sub methods each add one
 * single-column copy to that task. The package is executed, tracePackageError reports any failed
 * step in a message box, and the package is released and replaced. Task_Sub1 reads the goPackage
 * field, so it only works inside that sequence.
 */
using System;
using System.Data.SqlClient;
using DTS;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.Data.Common;
namespace DTSInterface
{
    /// <summary>
    /// Builds, runs and disposes a one-step DTS package that copies the rows of a caller-supplied
    /// SELECT from the SQL Server database into a table of the local Access database. DoExport
    /// leaves a fresh package at the end, so an instance can run it again.
    /// </summary>
    public class TDefSku
    {
        /// <summary>
        /// Holds the package that the next DoExport will configure. During DoExport, goPackage
        /// refers to this same object through the Package2 interface, so both fields point at one
        /// package while it is built and run.
        /// </summary>
        public DTS.Package goPackageOld;
        /// <summary>
        /// Null before the first DoExport and again after each one finishes. Task_Sub1 dereferences
        /// it, so calling Task_Sub1 on its own, without DoExport assigning this first, throws
        /// NullReferenceException.
        /// </summary>
        public DTS.Package2 goPackage;

        public TDefSku()
        {
            // The package object is created here but configured only in DoExport. Each DoExport
            // replaces it with a fresh one for the next call.
            goPackageOld = new DTS.PackageClass();
        }

        /// <summary>
        /// DstTblName names the Access table that receives the rows, and strsql is the SELECT run
        /// on SQL Server. The transformations refer to the columns sku, style, clr, size and pname
        /// by name, so the query must return those columns and the table must contain them.
        /// </summary>
        public void DoExport(string DstTblName, string strsql)
        {
            // This is a reference cast, not a new package, so every setting below lands on the
            // object held in goPackageOld.
            goPackage = (DTS.Package2)this.goPackageOld;
            goPackage.Name = "TDefSku";
            goPackage.WriteCompletionStatusToNTEventLog = false;
            // Neither the package nor the step below is set to fail on error. A failed step
            // therefore shows up in the step's ExecutionResult, which tracePackageError reads
            // after Execute.
            goPackage.FailOnError = false;
            goPackage.PackagePriorityClass = DTS.DTSPackagePriorityClass.DTSPriorityClass_Normal;
            goPackage.MaxConcurrentSteps = 4;
            goPackage.LineageOptions = DTS.DTSLineageOptions.DTSLineage_None;
            // The step sets JoinTransactionIfPresent to false, so it does not take part in this
            // package transaction.
            goPackage.UseTransaction = true;
            goPackage.TransactionIsolationLevel = DTS.DTSIsolationLevel.DTSIsoLevel_ReadCommitted;
            goPackage.AutoCommitTransaction = true;
            goPackage.RepositoryMetadataOptions = DTS.DTSRepositoryMetadataOptions.DTSReposMetadata_Default;
            goPackage.UseOLEDBServiceComponents = true;
            goPackage.LogToSQLServer = false;
            goPackage.LogServerFlags = DTS.DTSSQLServerStorageFlags.DTSSQLStgFlag_Default;
            goPackage.FailPackageOnLogFailure = false;
            goPackage.ExplicitGlobalVariables = false;
            goPackage.PackageType = DTS.DTSPackageType.DTSPkgType_Default;
            // Source connection. Its ID of 1 is the value Task_Sub1 uses as SourceConnectionID, so
            // the two must change together. It uses SQL Server login authentication, because
            // UseTrustedConnection is false, with server, user, password and catalog read from
            // AppConfig.
            DTS.Connection2 connection2_1 = (DTS.Connection2)goPackage.Connections.New("SQLOLEDB");
            connection2_1.Name = "Microsoft OLE DB Provider for SQL Server";
            connection2_1.ID = 1;
            connection2_1.Reusable = true;
            connection2_1.ConnectImmediate = false;
            connection2_1.DataSource = App.SystemFramework.AppConfig.pSQLSvrName;
            connection2_1.UserID = App.SystemFramework.AppConfig.pSQLUserName;
            connection2_1.Password = App.SystemFramework.AppConfig.pSQLUserPassword;
            connection2_1.ConnectionTimeout = 60;
            connection2_1.Catalog = App.SystemFramework.AppConfig.pSQLDBName;
            connection2_1.UseTrustedConnection = false;
            connection2_1.UseDSL = false;
            // New only creates the connection object. The connection becomes part of the package
            // once Add places it in the Connections collection; the same New-then-Add pattern is
            // used for steps, tasks, transformations and columns below.
            goPackage.Connections.Add(connection2_1);
            connection2_1 = null;
            // Destination connection, opened through the Jet 4.0 provider. Task_Sub1 refers to it
            // by ID 2 as DestinationConnectionID.
            DTS.Connection2 connection2_2 = (DTS.Connection2)goPackage.Connections.New("Microsoft.Jet.OLEDB.4.0");
            connection2_2.Name = "Microsoft Access";
            connection2_2.ID = 2;
            connection2_2.Reusable = true;
            connection2_2.ConnectImmediate = false;
            // The Access file is looked up in a DB folder next to the executable. For example,
            // with StartupPath C:\App and pAccessDBName1 set to x.mdb, DataSource becomes
            // C:\App\DB\x.mdb.
            connection2_2.DataSource = System.Windows.Forms.Application.StartupPath + "\\DB\\" + App.SystemFramework.AppConfig.pAccessDBName1;
            connection2_2.Password = App.SystemFramework.AppConfig.pAccessDBPassword;
            // Jet logs on as its Admin user, with the database password taken from AppConfig.
            connection2_2.UserID = "Admin";
            connection2_2.ConnectionTimeout = 60;
            connection2_2.UseTrustedConnection = false;
            connection2_2.UseDSL = false;
            goPackage.Connections.Add(connection2_2);
            connection2_2 = null;
            // This is the only step in the package. Its TaskName must equal the name Task_Sub1
            // gives the pump task, because that string is what links the step to the task it runs.
            DTS.Step2 step2 = (DTS.Step2)goPackage.Steps.New();
            step2.Name = "DTSStep_DTSDataPumpTask_1";
            step2.Description = "转换数据任务: 未定义";
            step2.ExecutionStatus = DTS.DTSStepExecStatus.DTSStepExecStat_Waiting;
            step2.TaskName = "DTSTask_DTSDataPumpTask_1";
            step2.CommitSuccess = false;
            step2.RollbackFailure = false;
            step2.ScriptLanguage = "VBScript";
            step2.AddGlobalVariables = true;
            step2.RelativePriority = DTS.DTSStepRelativePriority.DTSStepRelativePriority_Normal;
            step2.CloseConnection = false;
            step2.ExecuteInMainThread = false;
            step2.IsPackageDSORowset = false;
            step2.JoinTransactionIfPresent = false;
            step2.DisableStep = false;
            step2.FailPackageOnError = false;
            goPackage.Steps.Add(step2);
            step2 = null;
            // The task is built only after goPackage is assigned and both connections are added,
            // because it refers to connections 1 and 2 by ID.
            Task_Sub1(DstTblName, strsql);
            // Returns once the step has finished. A step failure does not come back from this
            // call; it is read afterwards in tracePackageError.
            goPackage.Execute();
            // The cast gives the same package under its base interface, which is the type
            // tracePackageError takes.
            tracePackageError((DTS.Package)goPackage);
            // UnInitialize is called while the reference is still held, so the package releases
            // what Execute set up before the field is cleared.
            goPackage.UnInitialize();
            goPackage = null;
            // goPackage stays null from here until the next DoExport assigns it from this new
            // package.
            goPackageOld = new DTS.PackageClass();
        }

        /// <summary>
        /// Checks every step of the given package in turn. For each step whose ExecutionResult is
        /// Failure, it reads the error details and shows the step name, the error source and the
        /// description. Successful steps, or a package with no steps, produce nothing. The method
        /// returns nothing, so its caller gets no failure signal apart from the message boxes.
        /// </summary>
        public void tracePackageError(DTS.Package oPackage)
        {
            // checked makes the long-to-int casts below throw OverflowException rather than wrap.
            // The values they convert start at 0 and are later filled only from int out
            // parameters, so the casts always fit.
            checked
            {
                long lErrCode = 0;
                long lHelpContext = 0;
                int stepCount = oPackage.Steps.Count;
                // DTS collections are indexed from 1, so the loop runs from 1 up to and including
                // Count. With the single step that DoExport adds, only Item(1) is checked.
                int index = 1;
                while (index <= stepCount)
                {
                    if (oPackage.Steps.Item(index).ExecutionResult == DTS.DTSStepExecResult.DTSStepExecResult_Failure)
                    {
                        DTS.Step step = oPackage.Steps.Item(index);
                        int Error = (int)lErrCode;
                        int HelpContext = (int)lHelpContext;
                        string Source;
                        string Description;
                        string HelpFile;
                        string InterfaceID;
                        // All six arguments are out parameters, so the values seeded into Error
                        // and HelpContext above are overwritten, not read.
                        step.GetExecutionErrorInfo(out Error, out Source, out Description, out HelpFile, out HelpContext, out InterfaceID);
                        lHelpContext = HelpContext;
                        lErrCode = Error;
                        // MsgBox is modal, so the export waits for OK on each failed step. The
                        // text is the step name followed by " failed", then Source and
                        // Description, each on its own line.
                        Interaction.MsgBox(oPackage.Steps.Item(index).Name + " failed\r\n" + Source + "\r\n" + Description, MsgBoxStyle.OkOnly, null);
                    }
                    ++index;
                }
            }
        }

        /// <summary>
        /// Creates the data pump task that reads strsql over connection 1 and writes into
        /// DstTblName over connection 2. It attaches the column transformations and adds the task
        /// to goPackage, which must already be assigned by DoExport.
        /// </summary>
        public void Task_Sub1(string DstTblName, string strsql)
        {
            // Tasks.New returns a generic Task wrapper. The pump settings live on its CustomTask,
            // which is cast to DataPumpTask2 below.
            DTS.Task task = goPackage.Tasks.New("DTSDataPumpTask");
            // This is the name the step's TaskName refers to.
            task.Name = "DTSTask_DTSDataPumpTask_1";
            DTS.DataPumpTask2 dataPumpTask2 = (DTS.DataPumpTask2)task.CustomTask;
            dataPumpTask2.Name = "DTSTask_DTSDataPumpTask_1";
            dataPumpTask2.Description = "转换数据任务: 未定义";
            dataPumpTask2.SourceConnectionID = 1;
            dataPumpTask2.SourceSQLStatement = strsql;
            dataPumpTask2.DestinationConnectionID = 2;
            dataPumpTask2.DestinationObjectName = DstTblName;
            // Progress is reported every 1000 rows copied.
            dataPumpTask2.ProgressRowCount = 1000;
            // With a limit of 0, the task allows no row errors.
            dataPumpTask2.MaximumErrorCount = 0;
            dataPumpTask2.FetchBufferSize = 1;
            dataPumpTask2.UseFastLoad = true;
            dataPumpTask2.InsertCommitSize = 0;
            dataPumpTask2.ExceptionFileColumnDelimiter = "|";
            dataPumpTask2.ExceptionFileRowDelimiter = "\r\n";
            dataPumpTask2.AllowIdentityInserts = false;
            dataPumpTask2.FirstRow = "0";
            dataPumpTask2.LastRow = "0";
            dataPumpTask2.FastLoadOptions = DTS.DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
            dataPumpTask2.ExceptionFileOptions = DTS.DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
            dataPumpTask2.DataPumpOptions = 0;
            // Each call adds one copy transformation for one column, in this order, under the
            // distinct names DTSTransformation__1 to DTSTransformation__5.
            oCustomTask1_Trans_Sub1(dataPumpTask2);
            oCustomTask1_Trans_Sub2(dataPumpTask2);
            oCustomTask1_Trans_Sub3(dataPumpTask2);
            oCustomTask1_Trans_Sub4(dataPumpTask2);
            oCustomTask1_Trans_Sub5(dataPumpTask2);
            // The task is added only after all its transformations are attached, so it enters the
            // package complete.
            goPackage.Tasks.Add(task);
            dataPumpTask2 = null;
            task = null;
        }

        /// <summary>
        /// Maps the source query's sku column to the destination table's sku column with a plain
        /// copy. Each side holds exactly one Column, so each has Ordinal 1.
        /// </summary>
        public void oCustomTask1_Trans_Sub1(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Transformation2 transformation2 = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation2.Name = "DTSTransformation__1";
            transformation2.TransformFlags = 63;
            transformation2.ForceSourceBlobsBuffered = DTS.DTSForceMode.DTSForceMode_Default;
            transformation2.ForceBlobsInMemory = false;
            transformation2.InMemoryBlobSize = 1048576;
            transformation2.TransformPhases = 4;
            // The column is identified by the name passed to New and by Name. Renaming it here
            // means the query's column or the table's column must be renamed to match.
            DTS.Column column1 = transformation2.SourceColumns.New("sku", 1);
            column1.Name = "sku";
            column1.Ordinal = 1;
            column1.Flags = 32776;
            column1.Size = 20;
            column1.DataType = 129;
            column1.Precision = 0;
            column1.NumericScale = 0;
            column1.Nullable = false;
            transformation2.SourceColumns.Add(column1);
            column1 = null;
            DTS.Column column2 = transformation2.DestinationColumns.New("sku", 1);
            column2.Name = "sku";
            column2.Ordinal = 1;
            column2.Flags = 102;
            // Each side has its own size: the destination sku is declared with Size 250, against
            // 20 on the source.
            column2.Size = 250;
            column2.DataType = 130;
            column2.Precision = 0;
            column2.NumericScale = 0;
            column2.Nullable = true;
            transformation2.DestinationColumns.Add(column2);
            column2 = null;
            DTS.Properties properties = transformation2.TransformServerProperties;
            properties = null;
            oCustomTask1.Transformations.Add(transformation2);
            transformation2 = null;
        }

        /// <summary>
        /// Uses the same copy pattern as Sub1, for the style column, with Size 20 on both sides.
        /// </summary>
        public void oCustomTask1_Trans_Sub2(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Transformation2 transformation2 = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation2.Name = "DTSTransformation__2";
            transformation2.TransformFlags = 63;
            transformation2.ForceSourceBlobsBuffered = DTS.DTSForceMode.DTSForceMode_Default;
            transformation2.ForceBlobsInMemory = false;
            transformation2.InMemoryBlobSize = 1048576;
            transformation2.TransformPhases = 4;
            DTS.Column column1 = transformation2.SourceColumns.New("style", 1);
            column1.Name = "style";
            column1.Ordinal = 1;
            column1.Flags = 8;
            column1.Size = 20;
            column1.DataType = 129;
            column1.Precision = 0;
            column1.NumericScale = 0;
            column1.Nullable = false;
            transformation2.SourceColumns.Add(column1);
            column1 = null;
            DTS.Column column2 = transformation2.DestinationColumns.New("style", 1);
            column2.Name = "style";
            column2.Ordinal = 1;
            column2.Flags = 102;
            column2.Size = 20;
            column2.DataType = 130;
            column2.Precision = 0;
            column2.NumericScale = 0;
            column2.Nullable = true;
            transformation2.DestinationColumns.Add(column2);
            column2 = null;
            DTS.Properties properties = transformation2.TransformServerProperties;
            properties = null;
            oCustomTask1.Transformations.Add(transformation2);
            transformation2 = null;
        }

        /// <summary>
        /// Copies clr, with the same sizes and types as style.
        /// </summary>
        public void oCustomTask1_Trans_Sub3(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Transformation2 transformation2 = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation2.Name = "DTSTransformation__3";
            transformation2.TransformFlags = 63;
            transformation2.ForceSourceBlobsBuffered = DTS.DTSForceMode.DTSForceMode_Default;
            transformation2.ForceBlobsInMemory = false;
            transformation2.InMemoryBlobSize = 1048576;
            transformation2.TransformPhases = 4;
            DTS.Column column1 = transformation2.SourceColumns.New("clr", 1);
            column1.Name = "clr";
            column1.Ordinal = 1;
            column1.Flags = 8;
            column1.Size = 20;
            column1.DataType = 129;
            column1.Precision = 0;
            column1.NumericScale = 0;
            column1.Nullable = false;
            transformation2.SourceColumns.Add(column1);
            column1 = null;
            DTS.Column column2 = transformation2.DestinationColumns.New("clr", 1);
            column2.Name = "clr";
            column2.Ordinal = 1;
            column2.Flags = 102;
            column2.Size = 20;
            column2.DataType = 130;
            column2.Precision = 0;
            column2.NumericScale = 0;
            column2.Nullable = true;
            transformation2.DestinationColumns.Add(column2);
            column2 = null;
            DTS.Properties properties = transformation2.TransformServerProperties;
            properties = null;
            oCustomTask1.Transformations.Add(transformation2);
            transformation2 = null;
        }

        /// <summary>
        /// Copies the column named size. That name is unrelated to the Size property set on each
        /// Column below.
        /// </summary>
        public void oCustomTask1_Trans_Sub4(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Transformation2 transformation2 = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation2.Name = "DTSTransformation__4";
            transformation2.TransformFlags = 63;
            transformation2.ForceSourceBlobsBuffered = DTS.DTSForceMode.DTSForceMode_Default;
            transformation2.ForceBlobsInMemory = false;
            transformation2.InMemoryBlobSize = 1048576;
            transformation2.TransformPhases = 4;
            DTS.Column column1 = transformation2.SourceColumns.New("size", 1);
            column1.Name = "size";
            column1.Ordinal = 1;
            column1.Flags = 8;
            column1.Size = 20;
            column1.DataType = 129;
            column1.Precision = 0;
            column1.NumericScale = 0;
            column1.Nullable = false;
            transformation2.SourceColumns.Add(column1);
            column1 = null;
            DTS.Column column2 = transformation2.DestinationColumns.New("size", 1);
            column2.Name = "size";
            column2.Ordinal = 1;
            column2.Flags = 102;
            column2.Size = 20;
            column2.DataType = 130;
            column2.Precision = 0;
            column2.NumericScale = 0;
            column2.Nullable = true;
            transformation2.DestinationColumns.Add(column2);
            column2 = null;
            DTS.Properties properties = transformation2.TransformServerProperties;
            properties = null;
            oCustomTask1.Transformations.Add(transformation2);
            transformation2 = null;
        }

        /// <summary>
        /// Copies pname. This is the only source column in this task marked Nullable; its source
        /// Size is 255 and its destination Size is 60.
        /// </summary>
        public void oCustomTask1_Trans_Sub5(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Transformation2 transformation2 = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation2.Name = "DTSTransformation__5";
            transformation2.TransformFlags = 63;
            transformation2.ForceSourceBlobsBuffered = DTS.DTSForceMode.DTSForceMode_Default;
            transformation2.ForceBlobsInMemory = false;
            transformation2.InMemoryBlobSize = 1048576;
            transformation2.TransformPhases = 4;
            DTS.Column column1 = transformation2.SourceColumns.New("pname", 1);
            column1.Name = "pname";
            column1.Ordinal = 1;
            column1.Flags = 104;
            column1.Size = 255;
            column1.DataType = 129;
            column1.Precision = 0;
            column1.NumericScale = 0;
            column1.Nullable = true;
            transformation2.SourceColumns.Add(column1);
            column1 = null;
            DTS.Column column2 = transformation2.DestinationColumns.New("pname", 1);
            column2.Name = "pname";
            column2.Ordinal = 1;
            column2.Flags = 102;
            column2.Size = 60;
            column2.DataType = 130;
            column2.Precision = 0;
            column2.NumericScale = 0;
            column2.Nullable = true;
            transformation2.DestinationColumns.Add(column2);
            column2 = null;
            DTS.Properties properties = transformation2.TransformServerProperties;
            properties = null;
            oCustomTask1.Transformations.Add(transformation2);
            transformation2 = null;
        }
    }
}
