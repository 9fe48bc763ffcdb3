/*
 * Copies rows from SQL Server into a table of the application's Access database by building a DTS
 * package, running it and discarding it on each DoExport call. DoExport configures the package
 * held in goPackageOld and adds a SQL Server connection with ID 1, a Jet connection with ID 2 and
 * one step. It then calls Task_Sub1, which adds a data pump task that reads strsql on connection 1
 * and writes DstTblName on connection 2. Task_Sub1 calls the four oCustomTask1_Trans_Sub methods,
 * and each adds a copy transformation for one column: flowno, sku, exetype and execontent. After
 * Execute, tracePackageError shows each failed step in a message box, and the package is
 * uninitialized and replaced so the same instance can export again.
 */
using System;
using DTS;
namespace DTSInterface
{
    /// <summary>
    /// An instance holds one package at a time in its fields, so it runs one export at a time;
    /// goPackage is null before the first DoExport and after each DoExport that returns normally.
    /// </summary>
    public class VDefPosDisSkuDt
    {
        /// <summary>
        /// Holds the package created in the constructor; DoExport puts a fresh one here at the
        /// end, so each instance can run DoExport again.
        /// </summary>
        public DTS.Package goPackageOld;
        /// <summary>
        /// This is the Package2 view of the object in goPackageOld and is set when DoExport starts;
        /// Task_Sub1 adds its task through this field, so it relies on DoExport having set it
        /// first.
        /// </summary>
        public DTS.Package2 goPackage;
        public VDefPosDisSkuDt()
        {
            // The first package object is created here; each DoExport leaves a fresh one.
            goPackageOld = new DTS.PackageClass();
        }

        // DoExport
        // This is the entry point.

        public void DoExport(string DstTblName, string strsql)
        {
            // The cast exposes the Package2 properties set below; it refers to the same object as
            // goPackageOld and does not create a second package.
            goPackage = (DTS.Package2)goPackageOld;
            goPackage.Name = "VDefPosDisSkuDt";
            goPackage.WriteCompletionStatusToNTEventLog = false;
            // FailOnError is false here and FailPackageOnError is false on the step, so a failing
            // step does not fail the package; its error is read back afterwards from the step's
            // ExecutionResult by tracePackageError.
            goPackage.FailOnError = false;
            goPackage.PackagePriorityClass = DTS.DTSPackagePriorityClass.DTSPriorityClass_Normal;
            // The package holds a single step, so this limit of 4 concurrent steps is never
            // reached.
            goPackage.MaxConcurrentSteps = 4;
            goPackage.LineageOptions = DTS.DTSLineageOptions.DTSLineage_None;
            // A package transaction is used at read-committed isolation and committed
            // automatically; the step below sets JoinTransactionIfPresent to false.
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

            // Create the Connection objects

            DTS.Connection2 oConnection;

            // All connection settings are read from AppConfig on every call rather than kept in
            // this class.
            string gsSQLSvrName = App.SystemFramework.AppConfig.pSQLSvrName;

            string gsSQLDBName = App.SystemFramework.AppConfig.pSQLDBName;

            string gsSQLUserName = App.SystemFramework.AppConfig.pSQLUserName;

            string gsSQLUserPassword = App.SystemFramework.AppConfig.pSQLUserPassword;

            // The Access file must sit in a DB folder under the application's startup directory;
            // for example, with startup path C:\App and configured name x.mdb, the data source
            // becomes C:\App\DB\x.mdb.
            string gsAccessDBName = System.Windows.Forms.Application.StartupPath + "\\DB\\" + App.SystemFramework.AppConfig.pAccessDBName1;

            string gsAccessDBPassword = App.SystemFramework.AppConfig.pAccessDBPassword;

            //SQL Server for OLE DB
            oConnection = (DTS.Connection2)goPackage.Connections.New("SQLOLEDB");

            oConnection.Name = "Microsoft OLE DB Provider for SQL Server";
            // Task_Sub1 refers to this connection by ID 1 as its source (SourceConnectionID), so
            // this ID and the one there must change together and stay distinct from the Access
            // connection's ID.
            oConnection.ID = 1;
            oConnection.Reusable = true;
            oConnection.ConnectImmediate = false;
            oConnection.DataSource = gsSQLSvrName;
            oConnection.UserID = gsSQLUserName;
            oConnection.Password = gsSQLUserPassword;
            // ConnectionTimeout is in seconds, so the attempt to reach the server is given up
            // after one minute.
            oConnection.ConnectionTimeout = 60;
            oConnection.Catalog = gsSQLDBName;
            // SQL Server authentication with the configured user name and password is used instead
            // of Windows authentication.
            oConnection.UseTrustedConnection = false;
            oConnection.UseDSL = false;

            // Connections.New only creates the connection object; the package's collection gains
            // it through this Add.
            goPackage.Connections.Add((DTS.Connection)oConnection);
            oConnection = null;

            //Microsoft Access
            oConnection = (DTS.Connection2)goPackage.Connections.New("Microsoft.Jet.OLEDB.4.0");

            oConnection.Name = "Microsoft Access";
            // Task_Sub1 uses ID 2 as its DestinationConnectionID, so the copied rows are written
            // into this Access file.
            oConnection.ID = 2;
            oConnection.Reusable = true;
            oConnection.ConnectImmediate = false;
            oConnection.DataSource = gsAccessDBName;
            oConnection.Password = gsAccessDBPassword;
            // The Jet user name is fixed to Admin; only the database password comes from
            // configuration.
            oConnection.UserID = "Admin";
            oConnection.ConnectionTimeout = 60;
            oConnection.UseTrustedConnection = false;
            oConnection.UseDSL = false;

            goPackage.Connections.Add((DTS.Connection)oConnection);
            oConnection = null;

            // Create the Package Steps
            DTS.Step2 oStep;

            oStep = (DTS.Step2)goPackage.Steps.New();

            oStep.Name = "DTSStep_DTSDataPumpTask_1";
            oStep.Description = "转换数据任务: 未定义";
            oStep.ExecutionStatus = DTSStepExecStatus.DTSStepExecStat_Completed;
            // TaskName must equal the Name that Task_Sub1 gives the data pump task; that match is
            // the only link between this step and its task, so a rename on one side leaves the
            // step pointing at no task.
            oStep.TaskName = "DTSTask_DTSDataPumpTask_1";
            oStep.CommitSuccess = false;
            oStep.RollbackFailure = false;
            oStep.ScriptLanguage = "VBScript";
            oStep.AddGlobalVariables = true;
            oStep.RelativePriority = DTSStepRelativePriority.DTSStepRelativePriority_Normal;
            oStep.CloseConnection = false;
            oStep.ExecuteInMainThread = false;
            oStep.IsPackageDSORowset = false;
            oStep.JoinTransactionIfPresent = false;
            oStep.DisableStep = false;
            // A failure of this step is recorded in its ExecutionResult, which tracePackageError
            // inspects after Execute, and does not fail the package.
            oStep.FailPackageOnError = false;
            goPackage.Steps.Add((DTS.Step)oStep);
            oStep = null;

            // Create the Package Tasks
            Task_Sub1(DstTblName, strsql);

            // Execute runs after Task_Sub1 has added the task that the step names; before that
            // call the step has nothing to run.
            goPackage.Execute();

            // Step results are read after Execute and before UnInitialize, while the package still
            // holds them.
            tracePackageError((DTS.Package)goPackage);

            // UnInitialize frees the package's COM resources; the used package is then replaced
            // with a fresh one for the next export.
            goPackage.UnInitialize();

            goPackage = null;
            goPackageOld = new DTS.PackageClass();
        }

        /// <summary>
        /// Shows one message box for each step whose ExecutionResult is Failure, and shows nothing
        /// when no step failed. The text holds the step name followed by " failed", then the error
        /// source, then the description, each on its own line. For example, if the only step fails,
        /// the box reads "DTSStep_DTSDataPumpTask_1 failed", then the source and the description on
        /// the next two lines.
        /// </summary>
        public void tracePackageError(DTS.Package oPackage)
        {
            int iStep;
            int pErrorCode;
            string Source;
            int pHelpContext;
            string Description;
            string HelpFile;
            string IDofInterfaceWithError;
            string sMsg;
            int nSCount;

            //Error handling
            nSCount = oPackage.Steps.Count;
            // Step indexes run from 1 to Count inclusive, as the DTS collection is indexed; with
            // zero steps the loop body never runs.
            for (iStep = 1; iStep <= nSCount; iStep++)
            {
                if (oPackage.Steps.Item(iStep).ExecutionResult == DTS.DTSStepExecResult.DTSStepExecResult_Failure)
                {
                    oPackage.Steps.Item(iStep).GetExecutionErrorInfo(out pErrorCode, out Source, out Description, out HelpFile, out pHelpContext, out IDofInterfaceWithError);

                    sMsg = oPackage.Steps.Item(iStep).Name + " failed\r\n" + Source + "\r\n" + Description;
                    // The message box is modal, so each failed step waits for the user, and
                    // DoExport continues only after every box has been closed.
                    Microsoft.VisualBasic.Interaction.MsgBox(sMsg);
                }
            }
        }

        // Task_Sub1

        public void Task_Sub1(string DstTblName, string strsql)
        {
            DTS.DataPumpTask2 oCustomTask1;

            // Builds the single data pump task from goPackage, so this method works only while
            // DoExport has set that field.
            DTS.Task oTask = goPackage.Tasks.New("DTSDataPumpTask");
            // Properties are set on the data pump object obtained through CustomTask, while the
            // wrapping Task is the object added to the package at the end.
            oCustomTask1 = (DTS.DataPumpTask2)oTask.CustomTask;

            // The step's TaskName in DoExport refers to this name.
            oCustomTask1.Name = "DTSTask_DTSDataPumpTask_1";
            oCustomTask1.Description = "转换数据任务: 未定义";
            oCustomTask1.SourceConnectionID = 1;

            // strsql is run as given against connection 1, and its result is the row source for
            // the four column copies added below.
            oCustomTask1.SourceSQLStatement = strsql;

            oCustomTask1.DestinationConnectionID = 2;

            // DstTblName is used as given as the name of the Access table that receives the rows.
            oCustomTask1.DestinationObjectName = DstTblName;

            oCustomTask1.ProgressRowCount = 1000;
            oCustomTask1.MaximumErrorCount = 0;
            oCustomTask1.FetchBufferSize = 1;
            oCustomTask1.UseFastLoad = true;
            oCustomTask1.InsertCommitSize = 0;
            // These delimiters apply to the exception file: fields are separated by | and rows by
            // a carriage return and line feed.
            oCustomTask1.ExceptionFileColumnDelimiter = "|";
            oCustomTask1.ExceptionFileRowDelimiter = "\r\n";
            oCustomTask1.AllowIdentityInserts = false;
            oCustomTask1.FirstRow = "0";
            oCustomTask1.LastRow = "0";
            oCustomTask1.FastLoadOptions = DTS.DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
            oCustomTask1.ExceptionFileOptions = DTS.DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
            oCustomTask1.DataPumpOptions = 0;


            // Each call adds one single-column copy, and this order is the order of the
            // transformations in the task: flowno, sku, exetype, execontent.
            oCustomTask1_Trans_Sub1(oCustomTask1);
            oCustomTask1_Trans_Sub2(oCustomTask1);
            oCustomTask1_Trans_Sub3(oCustomTask1);
            oCustomTask1_Trans_Sub4(oCustomTask1);

            // Add the new task to the package
            goPackage.Tasks.Add(oTask);
            oCustomTask1 = null;
            oTask = null;
        }
        /// <summary>
        /// Adds the copy transformation for flowno; the source and destination descriptions carry
        /// different DataType codes, so the two sides of this column do not share a type.
        /// </summary>
        public void oCustomTask1_Trans_Sub1(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Column oColumn;
            DTS.Transformation2 oTransformation;

            // Create the transformation object

            oTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");

            // Each of the four methods gives its transformation its own name, from __1 to __4.
            oTransformation.Name = "DTSTransformation__1";

            oTransformation.TransformFlags = 63;

            oTransformation.ForceSourceBlobsBuffered = DTS.DTSForceMode.DTSForceMode_Default;

            oTransformation.ForceBlobsInMemory = false;

            // 1048576 is 1024 × 1024.
            oTransformation.InMemoryBlobSize = 1048576;

            oTransformation.TransformPhases = 4;

            // The following code creates a column and sets its properties
            oColumn = oTransformation.SourceColumns.New("flowno", 1);

            // Ordinal 1 is this column's position in the transformation's one-column source list,
            // not its position in the query result.
            oColumn.Name = "flowno";
            oColumn.Ordinal = 1;
            oColumn.Flags = 32792;
            oColumn.Size = 0;
            oColumn.DataType = 131;
            oColumn.Precision = 10;
            oColumn.NumericScale = 0;
            oColumn.Nullable = false;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;

            // The following code creates a column and sets its properties
            oColumn = oTransformation.DestinationColumns.New("flowno", 1);

            // The destination column keeps the same name as the source; both sides of flowno are
            // described as not nullable.
            oColumn.Name = "flowno";
            oColumn.Ordinal = 1;
            oColumn.Flags = 86;
            oColumn.Size = 0;
            oColumn.DataType = 3;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = false;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties objProperties = oTransformation.TransformServerProperties;
            objProperties = null;
            // As with connections and steps, the transformation joins the task only through this
            // Add.
            oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Adds the copy for sku; both sides give Size 20, and the destination is described as
        /// nullable while the source is not, so every source value meets the destination's
        /// nullability.
        /// </summary>
        public void oCustomTask1_Trans_Sub2(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Column oColumn;
            DTS.Transformation2 oTransformation;

            // Create the transformation object

            oTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");

            oTransformation.Name = "DTSTransformation__2";

            oTransformation.TransformFlags = 63;

            oTransformation.ForceSourceBlobsBuffered = DTS.DTSForceMode.DTSForceMode_Default;

            oTransformation.ForceBlobsInMemory = false;

            oTransformation.InMemoryBlobSize = 1048576;

            oTransformation.TransformPhases = 4;

            // The following code creates a column and sets its properties
            oColumn = oTransformation.SourceColumns.New("sku", 1);

            oColumn.Name = "sku";
            oColumn.Ordinal = 1;
            oColumn.Flags = 32776;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = false;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;

            // The following code creates a column and sets its properties
            oColumn = oTransformation.DestinationColumns.New("sku", 1);

            oColumn.Name = "sku";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties objProperties = oTransformation.TransformServerProperties;
            objProperties = null;
            oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Adds the copy for exetype; the source is described as not nullable and the destination
        /// as nullable, with different DataType codes on the two sides.
        /// </summary>
        public void oCustomTask1_Trans_Sub3(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Column oColumn;
            DTS.Transformation2 oTransformation;

            // Create the transformation object

            oTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");

            oTransformation.Name = "DTSTransformation__3";

            oTransformation.TransformFlags = 63;

            oTransformation.ForceSourceBlobsBuffered = DTS.DTSForceMode.DTSForceMode_Default;

            oTransformation.ForceBlobsInMemory = false;

            oTransformation.InMemoryBlobSize = 1048576;

            oTransformation.TransformPhases = 4;

            // The following code creates a column and sets its properties
            oColumn = oTransformation.SourceColumns.New("exetype", 1);

            oColumn.Name = "exetype";
            oColumn.Ordinal = 1;
            oColumn.Flags = 24;
            oColumn.Size = 0;
            oColumn.DataType = 2;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = false;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;

            // The following code creates a column and sets its properties
            oColumn = oTransformation.DestinationColumns.New("exetype", 1);

            oColumn.Name = "exetype";
            oColumn.Ordinal = 1;
            oColumn.Flags = 118;
            oColumn.Size = 0;
            oColumn.DataType = 3;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties objProperties = oTransformation.TransformServerProperties;
            objProperties = null;
            oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Adds the copy for execontent, the last of the four; both the source and the destination
        /// are described as nullable.
        /// </summary>
        public void oCustomTask1_Trans_Sub4(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Column oColumn;
            DTS.Transformation2 oTransformation;

            // Create the transformation object

            oTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");

            oTransformation.Name = "DTSTransformation__4";

            oTransformation.TransformFlags = 63;

            oTransformation.ForceSourceBlobsBuffered = DTS.DTSForceMode.DTSForceMode_Default;

            oTransformation.ForceBlobsInMemory = false;

            oTransformation.InMemoryBlobSize = 1048576;

            oTransformation.TransformPhases = 4;

            // The following code creates a column and sets its properties
            oColumn = oTransformation.SourceColumns.New("execontent", 1);

            oColumn.Name = "execontent";
            oColumn.Ordinal = 1;
            oColumn.Flags = 232;
            oColumn.Size = 0;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;

            // The following code creates a column and sets its properties
            oColumn = oTransformation.DestinationColumns.New("execontent", 1);

            oColumn.Name = "execontent";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            // Only the destination description gives a size, 50; the source's Size is 0.
            oColumn.Size = 50;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties objProperties = oTransformation.TransformServerProperties;
            objProperties = null;
            oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
            oTransformation = null;
        }
    }
}
