/*
 * Builds a DTS package in memory that copies the rows of a caller-supplied SQL query from a SQL
 * Server database into a table of an Access file, runs it once, and then reports failures.
 * DoExport sets up the package, the two connections and the single step, then calls Task_Sub1,
 * which creates the data pump task that the step runs. Task_Sub1 calls the nine Trans_Sub methods,
 * and each of them adds one single-column copy transformation. The package is then executed, every
 * failed step is shown in a message box by tracePackageError, and the package is released. All of
 * these methods work on the shared goPackage field, which only DoExport assigns, so DoExport is
 * the entry point.
 */
namespace DTSInterface
{
    using App.SystemFramework;
    using DTS;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Holds one DTS package per export; an instance keeps its package between calls only through
    /// the two public fields below, so concurrent DoExport calls on the same instance would share
    /// and overwrite them.
    /// </summary>
    public class VDefPosDisSku
    {
        /// <summary>
        /// Created as a COM PackageClass object; DoExport reads it through the Package2 interface
        /// and replaces it with a new object after each run.
        /// </summary>
        public Package goPackageOld = new PackageClass();
        /// <summary>
        /// Package2 view of goPackageOld, set only inside DoExport and set back to null at its end,
        /// so Task_Sub1 and the Trans_Sub methods hit a NullReferenceException if called outside a
        /// DoExport run.
        /// </summary>
        public Package2 goPackage;

        public VDefPosDisSku()
        {
        }

        /// <summary>
        /// DstTblName names the Access table that receives the rows, and strsql is the query run
        /// against SQL Server. The method blocks until the package has executed and any failure
        /// message boxes have been dismissed, and it returns nothing, so callers cannot tell
        /// success from failure.
        /// </summary>
        public void DoExport(string DstTblName, string strsql)
        {
            // Same object as goPackageOld, cast so the Package2 members set below can be reached.
            this.goPackage = (Package2) this.goPackageOld;
            this.goPackage.Name = "VDefPosDisSku";
            this.goPackage.WriteCompletionStatusToNTEventLog = false;
            // With FailOnError off, step errors are not turned into a package failure; they are
            // read back afterwards, step by step, in tracePackageError.
            this.goPackage.FailOnError = false;
            this.goPackage.PackagePriorityClass = DTSPackagePriorityClass.DTSPriorityClass_Normal;
            // Only one step is added below, so this limit of 4 concurrent steps never comes into
            // play for this package.
            this.goPackage.MaxConcurrentSteps = 4;
            this.goPackage.LineageOptions = DTSLineageOptions.DTSLineage_None;
            // The package runs in a read-committed transaction that is committed automatically.
            this.goPackage.UseTransaction = true;
            this.goPackage.TransactionIsolationLevel = DTSIsolationLevel.DTSIsoLevel_ReadCommitted;
            this.goPackage.AutoCommitTransaction = true;
            this.goPackage.RepositoryMetadataOptions = DTSRepositoryMetadataOptions.DTSReposMetadata_Default;
            this.goPackage.UseOLEDBServiceComponents = true;
            this.goPackage.LogToSQLServer = false;
            this.goPackage.LogServerFlags = DTSSQLServerStorageFlags.DTSSQLStgFlag_Default;
            this.goPackage.FailPackageOnLogFailure = false;
            this.goPackage.ExplicitGlobalVariables = false;
            this.goPackage.PackageType = DTSPackageType.DTSPkgType_Default;
            // Connection 1 is the SQL Server source, using SQL Server login credentials from
            // AppConfig, since UseTrustedConnection is false below.
            Connection2 oConnection = (Connection2) this.goPackage.Connections.New("SQLOLEDB");
            oConnection.Name = "Microsoft OLE DB Provider for SQL Server";
            // Task_Sub1 refers to this connection by ID 1 as SourceConnectionID, so changing the
            // ID requires changing that reference too.
            oConnection.ID = 1;
            oConnection.Reusable = true;
            // ConnectImmediate false defers opening the connection until the step first needs it,
            // so a bad server name or login only shows up when the package executes.
            oConnection.ConnectImmediate = false;
            oConnection.DataSource = App.SystemFramework.AppConfig.pSQLSvrName;
            oConnection.UserID = App.SystemFramework.AppConfig.pSQLUserName;
            oConnection.Password = App.SystemFramework.AppConfig.pSQLUserPassword;
            oConnection.ConnectionTimeout = 60;
            oConnection.Catalog = App.SystemFramework.AppConfig.pSQLDBName;
            oConnection.UseTrustedConnection = false;
            oConnection.UseDSL = false;
            this.goPackage.Connections.Add((Connection) oConnection);
            oConnection = null;
            // Connection 2 is the Access destination, opened through the Jet OLE DB provider; the
            // variable is reused after the first connection has been added.
            oConnection = (Connection2) this.goPackage.Connections.New("Microsoft.Jet.OLEDB.4.0");
            oConnection.Name = "Microsoft Access";
            // Matches DestinationConnectionID = 2 in Task_Sub1.
            oConnection.ID = 2;
            oConnection.Reusable = true;
            oConnection.ConnectImmediate = false;
            // The path is built from the executable's folder rather than the current directory:
            // the startup folder, then a DB subfolder, then the file name from AppConfig.
            oConnection.DataSource = System.Windows.Forms.Application.StartupPath + @"\DB\" + App.SystemFramework.AppConfig.pAccessDBName1;
            oConnection.Password = App.SystemFramework.AppConfig.pAccessDBPassword;
            oConnection.UserID = "Admin";
            oConnection.ConnectionTimeout = 60;
            oConnection.UseTrustedConnection = false;
            oConnection.UseDSL = false;
            this.goPackage.Connections.Add((Connection) oConnection);
            oConnection = null;
            // The single step that runs the data pump; it is tied to its task only by name, not by
            // object reference.
            Step2 oStep = (Step2) this.goPackage.Steps.New();
            oStep.Name = "DTSStep_DTSDataPumpTask_1";
            oStep.Description = "转换数据任务: 未定义";
            oStep.ExecutionStatus = DTSStepExecStatus.DTSStepExecStat_Completed;
            // Must equal the task name set in Task_Sub1 (DTSTask_DTSDataPumpTask_1), or the step
            // has no task to run.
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
            // The step's errors do not fail the package; they surface as a Failure execution
            // result that tracePackageError checks.
            oStep.FailPackageOnError = false;
            this.goPackage.Steps.Add((Step) oStep);
            oStep = null;
            // The task must be built and added before Execute, because the step added above only
            // names it.
            Task_Sub1(DstTblName, strsql);
            this.goPackage.Execute();
            // Runs after Execute and before UnInitialize, because it reads each step's execution
            // result from the live package.
            tracePackageError((Package) this.goPackage);
            // Releases the package's resources; after this the package is not used again and a
            // fresh one is created below.
            this.goPackage.UnInitialize();
            // goPackageOld gets a fresh package, so a second DoExport on this instance starts from
            // an empty one.
            this.goPackage = null;
            this.goPackageOld = new PackageClass();
        }

        /// <summary>
        /// Each Trans_Sub method adds one DataPumpTransformCopy transformation that has exactly one
        /// source column and one destination column, which is why both ordinals are 1. This one
        /// maps flowno to flowno, and both sides are declared non-nullable.
        /// </summary>
        public void oCustomTask1_Trans_Sub1(DataPumpTask2 oCustomTask1)
        {
            DTS.Column column;
            Transformation2 transformation = (Transformation2) oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation.Name = "DTSTransformation__1";
            // This flags value, the blob settings and the phase value below are identical in all
            // nine transformations.
            transformation.TransformFlags = 0x3f;
            transformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation.ForceBlobsInMemory = false;
            // 0x100000 is 1,048,576 bytes.
            transformation.InMemoryBlobSize = 0x100000;
            transformation.TransformPhases = 4;
            column = transformation.SourceColumns.New("flowno", 1);
            column.Name = "flowno";
            column.Ordinal = 1;
            column.Flags = 0x8010;
            column.Size = 0;
            // The source and destination DataType codes differ (0x83 here, 3 below), so the copy
            // transformation moves the value between two declared types.
            column.DataType = 0x83;
            column.Precision = 10;
            column.NumericScale = 0;
            column.Nullable = false;
            transformation.SourceColumns.Add(column);
            column = null;
            column = transformation.DestinationColumns.New("flowno", 1);
            column.Name = "flowno";
            column.Ordinal = 1;
            column.Flags = 0x56;
            column.Size = 0;
            column.DataType = 3;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = false;
            transformation.DestinationColumns.Add(column);
            column = null;
            Properties transformServerProperties = transformation.TransformServerProperties;
            transformServerProperties = null;
            // Transformations run in the order they are added to the task, which is the call order
            // in Task_Sub1.
            oCustomTask1.Transformations.Add((Transformation) transformation);
            transformation = null;
        }

        /// <summary>
        /// Maps posdisname to posdisname; both sides are nullable with a declared size of 0xff
        /// (255).
        /// </summary>
        public void oCustomTask1_Trans_Sub2(DataPumpTask2 oCustomTask1)
        {
            DTS.Column column;
            Transformation2 transformation = (Transformation2) oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation.Name = "DTSTransformation__2";
            transformation.TransformFlags = 0x3f;
            transformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation.ForceBlobsInMemory = false;
            transformation.InMemoryBlobSize = 0x100000;
            transformation.TransformPhases = 4;
            column = transformation.SourceColumns.New("posdisname", 1);
            column.Name = "posdisname";
            column.Ordinal = 1;
            column.Flags = 104;
            column.Size = 0xff;
            column.DataType = 0x81;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation.SourceColumns.Add(column);
            column = null;
            column = transformation.DestinationColumns.New("posdisname", 1);
            column.Name = "posdisname";
            column.Ordinal = 1;
            column.Flags = 0x66;
            column.Size = 0xff;
            column.DataType = 130;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation.DestinationColumns.Add(column);
            column = null;
            Properties transformServerProperties = transformation.TransformServerProperties;
            transformServerProperties = null;
            oCustomTask1.Transformations.Add((Transformation) transformation);
            transformation = null;
        }

        /// <summary>
        /// Maps describe to describe; both sides declare Size 0, unlike the sized text columns in
        /// the other transformations.
        /// </summary>
        public void oCustomTask1_Trans_Sub3(DataPumpTask2 oCustomTask1)
        {
            DTS.Column column;
            Transformation2 transformation = (Transformation2) oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation.Name = "DTSTransformation__3";
            transformation.TransformFlags = 0x3f;
            transformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation.ForceBlobsInMemory = false;
            transformation.InMemoryBlobSize = 0x100000;
            transformation.TransformPhases = 4;
            column = transformation.SourceColumns.New("describe", 1);
            column.Name = "describe";
            column.Ordinal = 1;
            column.Flags = 0xe8;
            column.Size = 0;
            column.DataType = 0x81;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation.SourceColumns.Add(column);
            column = null;
            column = transformation.DestinationColumns.New("describe", 1);
            column.Name = "describe";
            column.Ordinal = 1;
            column.Flags = 230;
            column.Size = 0;
            column.DataType = 130;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation.DestinationColumns.Add(column);
            column = null;
            Properties transformServerProperties = transformation.TransformServerProperties;
            transformServerProperties = null;
            oCustomTask1.Transformations.Add((Transformation) transformation);
            transformation = null;
        }

        /// <summary>
        /// Maps message to message, with a size of 255 on both sides, the same layout as
        /// posdisname.
        /// </summary>
        public void oCustomTask1_Trans_Sub4(DataPumpTask2 oCustomTask1)
        {
            DTS.Column column;
            Transformation2 transformation = (Transformation2) oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation.Name = "DTSTransformation__4";
            transformation.TransformFlags = 0x3f;
            transformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation.ForceBlobsInMemory = false;
            transformation.InMemoryBlobSize = 0x100000;
            transformation.TransformPhases = 4;
            column = transformation.SourceColumns.New("message", 1);
            column.Name = "message";
            column.Ordinal = 1;
            column.Flags = 104;
            column.Size = 0xff;
            column.DataType = 0x81;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation.SourceColumns.Add(column);
            column = null;
            column = transformation.DestinationColumns.New("message", 1);
            column.Name = "message";
            column.Ordinal = 1;
            column.Flags = 0x66;
            column.Size = 0xff;
            column.DataType = 130;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation.DestinationColumns.Add(column);
            column = null;
            Properties transformServerProperties = transformation.TransformServerProperties;
            transformServerProperties = null;
            oCustomTask1.Transformations.Add((Transformation) transformation);
            transformation = null;
        }

        /// <summary>
        /// Maps dateend to dateend, declared with size 20 on both sides and nullable.
        /// </summary>
        public void oCustomTask1_Trans_Sub5(DataPumpTask2 oCustomTask1)
        {
            DTS.Column column;
            Transformation2 transformation = (Transformation2) oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation.Name = "DTSTransformation__5";
            transformation.TransformFlags = 0x3f;
            transformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation.ForceBlobsInMemory = false;
            transformation.InMemoryBlobSize = 0x100000;
            transformation.TransformPhases = 4;
            column = transformation.SourceColumns.New("dateend", 1);
            column.Name = "dateend";
            column.Ordinal = 1;
            column.Flags = 104;
            column.Size = 20;
            column.DataType = 0x81;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation.SourceColumns.Add(column);
            column = null;
            column = transformation.DestinationColumns.New("dateend", 1);
            column.Name = "dateend";
            column.Ordinal = 1;
            column.Flags = 0x66;
            column.Size = 20;
            column.DataType = 130;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation.DestinationColumns.Add(column);
            column = null;
            Properties transformServerProperties = transformation.TransformServerProperties;
            transformServerProperties = null;
            oCustomTask1.Transformations.Add((Transformation) transformation);
            transformation = null;
        }

        /// <summary>
        /// Maps novipdisc to novipdisc; it is one of only two columns declared non-nullable on both
        /// sides, so a null value in the query result cannot be written through it.
        /// </summary>
        public void oCustomTask1_Trans_Sub6(DataPumpTask2 oCustomTask1)
        {
            DTS.Column column;
            Transformation2 transformation = (Transformation2) oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation.Name = "DTSTransformation__6";
            transformation.TransformFlags = 0x3f;
            transformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation.ForceBlobsInMemory = false;
            transformation.InMemoryBlobSize = 0x100000;
            transformation.TransformPhases = 4;
            column = transformation.SourceColumns.New("novipdisc", 1);
            column.Name = "novipdisc";
            column.Ordinal = 1;
            column.Flags = 0x18;
            column.Size = 0;
            column.DataType = 0x11;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = false;
            transformation.SourceColumns.Add(column);
            column = null;
            column = transformation.DestinationColumns.New("novipdisc", 1);
            column.Name = "novipdisc";
            column.Ordinal = 1;
            column.Flags = 0x56;
            column.Size = 0;
            column.DataType = 11;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = false;
            transformation.DestinationColumns.Add(column);
            column = null;
            Properties transformServerProperties = transformation.TransformServerProperties;
            transformServerProperties = null;
            oCustomTask1.Transformations.Add((Transformation) transformation);
            transformation = null;
        }

        /// <summary>
        /// Maps creater to creater, size 20 on both sides.
        /// </summary>
        public void oCustomTask1_Trans_Sub7(DataPumpTask2 oCustomTask1)
        {
            DTS.Column column;
            Transformation2 transformation = (Transformation2) oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation.Name = "DTSTransformation__7";
            transformation.TransformFlags = 0x3f;
            transformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation.ForceBlobsInMemory = false;
            transformation.InMemoryBlobSize = 0x100000;
            transformation.TransformPhases = 4;
            column = transformation.SourceColumns.New("creater", 1);
            column.Name = "creater";
            column.Ordinal = 1;
            column.Flags = 104;
            column.Size = 20;
            column.DataType = 0x81;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation.SourceColumns.Add(column);
            column = null;
            column = transformation.DestinationColumns.New("creater", 1);
            column.Name = "creater";
            column.Ordinal = 1;
            column.Flags = 0x66;
            column.Size = 20;
            column.DataType = 130;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation.DestinationColumns.Add(column);
            column = null;
            Properties transformServerProperties = transformation.TransformServerProperties;
            transformServerProperties = null;
            oCustomTask1.Transformations.Add((Transformation) transformation);
            transformation = null;
        }

        /// <summary>
        /// Maps createtime to createtime, but the source declares Size 0 and a different type code
        /// from the other text columns, while the destination is declared as size 20.
        /// </summary>
        public void oCustomTask1_Trans_Sub8(DataPumpTask2 oCustomTask1)
        {
            DTS.Column column;
            Transformation2 transformation = (Transformation2) oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation.Name = "DTSTransformation__8";
            transformation.TransformFlags = 0x3f;
            transformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation.ForceBlobsInMemory = false;
            transformation.InMemoryBlobSize = 0x100000;
            transformation.TransformPhases = 4;
            column = transformation.SourceColumns.New("createtime", 1);
            column.Name = "createtime";
            column.Ordinal = 1;
            column.Flags = 120;
            column.Size = 0;
            column.DataType = 0x87;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation.SourceColumns.Add(column);
            column = null;
            column = transformation.DestinationColumns.New("createtime", 1);
            column.Name = "createtime";
            column.Ordinal = 1;
            column.Flags = 0x66;
            column.Size = 20;
            column.DataType = 130;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation.DestinationColumns.Add(column);
            column = null;
            Properties transformServerProperties = transformation.TransformServerProperties;
            transformServerProperties = null;
            oCustomTask1.Transformations.Add((Transformation) transformation);
            transformation = null;
        }

        /// <summary>
        /// The only transformation whose names differ: source column datebegin is written to
        /// destination column datebeg, so the query must return datebegin and the Access table must
        /// have datebeg.
        /// </summary>
        public void oCustomTask1_Trans_Sub9(DataPumpTask2 oCustomTask1)
        {
            DTS.Column column;
            Transformation2 transformation = (Transformation2) oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation.Name = "DTSTransformation__9";
            transformation.TransformFlags = 0x3f;
            transformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation.ForceBlobsInMemory = false;
            transformation.InMemoryBlobSize = 0x100000;
            transformation.TransformPhases = 4;
            column = transformation.SourceColumns.New("datebegin", 1);
            column.Name = "datebegin";
            column.Ordinal = 1;
            column.Flags = 104;
            column.Size = 20;
            column.DataType = 0x81;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation.SourceColumns.Add(column);
            column = null;
            // The destination name here is datebeg, not datebegin; the destination table must use
            // this exact column name.
            column = transformation.DestinationColumns.New("datebeg", 1);
            column.Name = "datebeg";
            column.Ordinal = 1;
            column.Flags = 0x66;
            column.Size = 20;
            column.DataType = 130;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation.DestinationColumns.Add(column);
            column = null;
            Properties transformServerProperties = transformation.TransformServerProperties;
            transformServerProperties = null;
            oCustomTask1.Transformations.Add((Transformation) transformation);
            transformation = null;
        }

        /// <summary>
        /// Builds the data pump task that moves rows from connection 1 to connection 2 and attaches
        /// the nine column mappings. The query text in strsql must return the nine source column
        /// names used by the Trans_Sub methods, and DstTblName must be a table with the nine
        /// destination names.
        /// </summary>
        public void Task_Sub1(string DstTblName, string strsql)
        {
            DataPumpTask2 customTask;
            // Tasks.New returns a generic Task; its CustomTask is the data pump object that
            // carries the pump-specific settings.
            Task task = this.goPackage.Tasks.New("DTSDataPumpTask");
            customTask = (DataPumpTask2) task.CustomTask;
            // This name is what the step's TaskName in DoExport points at.
            customTask.Name = "DTSTask_DTSDataPumpTask_1";
            customTask.Description = "转换数据任务: 未定义";
            customTask.SourceConnectionID = 1;
            // The caller's SQL text is passed through unchanged as the source rowset.
            customTask.SourceSQLStatement = strsql;
            customTask.DestinationConnectionID = 2;
            customTask.DestinationObjectName = DstTblName;
            // 0x3e8 is 1000, the row interval for progress reporting.
            customTask.ProgressRowCount = 0x3e8;
            customTask.MaximumErrorCount = 0;
            customTask.FetchBufferSize = 1;
            customTask.UseFastLoad = true;
            customTask.InsertCommitSize = 0;
            // Rows that fail would be written to the exception file as pipe-separated columns with
            // CRLF line ends.
            customTask.ExceptionFileColumnDelimiter = "|";
            customTask.ExceptionFileRowDelimiter = "\r\n";
            customTask.AllowIdentityInserts = false;
            customTask.FirstRow = 0;
            customTask.LastRow = 0;
            customTask.FastLoadOptions = DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
            customTask.ExceptionFileOptions = DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
            customTask.DataPumpOptions = 0;
            // Nine mappings are added, one per column; together they define which query columns
            // reach the table and under which names.
            oCustomTask1_Trans_Sub1(customTask);
            oCustomTask1_Trans_Sub2(customTask);
            oCustomTask1_Trans_Sub3(customTask);
            oCustomTask1_Trans_Sub4(customTask);
            oCustomTask1_Trans_Sub5(customTask);
            oCustomTask1_Trans_Sub6(customTask);
            oCustomTask1_Trans_Sub7(customTask);
            oCustomTask1_Trans_Sub8(customTask);
            oCustomTask1_Trans_Sub9(customTask);
            // The task is added only after all of its transformations are attached, so the package
            // holds the task in its complete form.
            this.goPackage.Tasks.Add(task);
            customTask = null;
            task = null;
        }

        /// <summary>
        /// Walks every step of the package after execution and shows one application-modal message
        /// box for each step whose result is Failure; the message is the step name, then "failed",
        /// then the error source and description on separate lines. It returns nothing and throws
        /// nothing of its own, and if no step failed, nothing is shown.
        /// </summary>
        public void tracePackageError(Package oPackage)
        {
            int stepIndex;
            long errorNumber = 0;
            long helpContextNumber = 0;
            int stepCount = oPackage.Steps.Count;
            // The Steps collection is indexed from 1 to Count inclusive, so the loop starts at 1;
            // with zero steps the body never runs.
            for (stepIndex = 1; stepIndex <= stepCount; stepIndex++)
            {
                string source;
                string description;
                string helpFile;
                string interfaceId;
                if (oPackage.Steps.Item(stepIndex).ExecutionResult == DTSStepExecResult.DTSStepExecResult_Failure)
                {
                    Step step = oPackage.Steps.Item(stepIndex);
                    int errorCode;
                    int helpContext;
                    // Fetches the error details for the failed step through out parameters; only
                    // source and description appear in the message shown below.
                    step.GetExecutionErrorInfo(out errorCode, out source, out description, out helpFile, out helpContext, out interfaceId);
                    helpContextNumber = helpContext;
                    errorNumber = errorCode;
                    // For example, a failed data pump step with source S and description D
                    // produces "DTSStep_DTSDataPumpTask_1 failed", then S, then D on separate
                    // lines.
                    string[] strArray = new string[] { oPackage.Steps.Item(stepIndex).Name, " failed\r\n", source, "\r\n", description };
                    // The box is application-modal, so DoExport does not continue to UnInitialize
                    // until the user dismisses every failure message.
                    Interaction.MsgBox(string.Concat(strArray), MsgBoxStyle.ApplicationModal, null);
                }
            }
        }
    }
}
