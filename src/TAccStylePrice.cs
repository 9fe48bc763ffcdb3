/*
 * Builds a DTS package in code and runs it to move SQL Server rows into an Access table. Each
 * DoExport configures the waiting package, adds the SQL Server connection with ID 1 and the Access
 * connection with ID 2, adds one step, and lets Task_Sub1 create the data pump task that step
 * runs. Task_Sub1 calls the three oCustomTask1_Trans_Sub methods, which attach the store, style
 * and fprice column copies. After Execute, tracePackageError shows a message box for any failed
 * step, then the package is released and a new one is stored for the next call.
 */
namespace DTSInterface
{
    using System;
    using System.Windows.Forms;
    using DTS;
    using App.SystemFramework;
    using Microsoft.VisualBasic;

    /// <summary>
    /// Builds and runs the same one-step DTS package that copies store, style and fprice rows from
    /// a caller-supplied SQL Server query into a table of the local Access database. Only the
    /// package name differs. DoExport replaces the used package with a fresh one at the end, so an
    /// instance can export again.
    /// </summary>
    public class TAccStylePrice
	{
        /// <summary>
        /// Package held for the next DoExport; it is read there through Package2 and replaced by a
        /// new PackageClass once the run ends.
        /// </summary>
        public DTS.Package goPackageOld;
        /// <summary>
        /// The package DoExport is working on, set from goPackageOld at the start and null before
        /// the first call and after each run; Task_Sub1 dereferences it, so it throws a
        /// NullReferenceException if called on its own.
        /// </summary>
        public DTS.Package2 goPackage;


        public TAccStylePrice()
        {
            // The first package is created here; each DoExport leaves a fresh one for the next.
            this.goPackageOld = new DTS.PackageClass();
        }

        /// <summary>
        /// strsql runs on SQL Server and must return columns named store, style and fprice, which
        /// the three transformations bind to; DstTblName names the Access table they are written
        /// into.
        /// </summary>
        public void DoExport(string DstTblName, string strsql)
        {
            DTS.Connection2 oConnection;
			DTS.Step2 oStep;



            // Only the interface changes here; the Package2 view gives access to the extended
            // settings below while the object is the one stored in goPackageOld.
            this.goPackage = (DTS.Package2)this.goPackageOld;



			this.goPackage.Name = "TAccStylePrice";
            this.goPackage.WriteCompletionStatusToNTEventLog = false;
            // FailOnError false lets Execute return normally when a step fails, leaving the
            // failure on the step for tracePackageError to report.
            this.goPackage.FailOnError = false;
            this.goPackage.PackagePriorityClass = DTSPackagePriorityClass.DTSPriorityClass_Normal;
            this.goPackage.MaxConcurrentSteps = 4;
            this.goPackage.LineageOptions = DTSLineageOptions.DTSLineage_None;
            // The package runs in a read-committed transaction, but the step below does not join
            // it because JoinTransactionIfPresent is false.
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




            // The data pump task selects source and destination by these IDs, 1 here and 2 for
            // Access, so the values set in Task_Sub1 must stay in step with them.
            oConnection = (DTS.Connection2)this.goPackage.Connections.New("SQLOLEDB");
            oConnection.Name = "Microsoft OLE DB Provider for SQL Server";
            oConnection.ID = 1;
            oConnection.Reusable = true;
            oConnection.ConnectImmediate = false;
            // Server, database and SQL login come from AppConfig; with UseTrustedConnection false
            // the configured account is used instead of Windows authentication.
            oConnection.DataSource = AppConfig.pSQLSvrName;
            oConnection.UserID = AppConfig.pSQLUserName;
            oConnection.Password = AppConfig.pSQLUserPassword;
            // Timeout in seconds.
            oConnection.ConnectionTimeout = 60;
            oConnection.Catalog = AppConfig.pSQLDBName;
            oConnection.UseTrustedConnection = false;
            oConnection.UseDSL = false;

            this.goPackage.Connections.Add(oConnection);
            oConnection = null;
            oConnection = (DTS.Connection2)this.goPackage.Connections.New("Microsoft.Jet.OLEDB.4.0");
            oConnection.Name = "Microsoft Access";
            oConnection.ID = 2;
            oConnection.Reusable = true;
            oConnection.ConnectImmediate = false;
            // Path is startup folder plus \DB\ plus the configured file name, so with a startup
            // folder of D:\Tools and a name of Stock.mdb the package opens D:\Tools\DB\Stock.mdb.
            oConnection.DataSource = Application.StartupPath + @"\DB\" + AppConfig.pAccessDBName1;
            oConnection.Password = AppConfig.pAccessDBPassword;
            oConnection.UserID = "Admin";
            oConnection.ConnectionTimeout = 60;
            oConnection.UseTrustedConnection = false;
            oConnection.UseDSL = false;

            this.goPackage.Connections.Add(oConnection);
            oConnection = null;



            // The package executes steps, and this step runs whichever task has the name stored in
            // TaskName, which must equal the Name set in Task_Sub1.
            oStep = (DTS.Step2)this.goPackage.Steps.New();
            oStep.Name = "DTSStep_DTSDataPumpTask_1";
            oStep.Description = "转换数据任务: 未定义";
            oStep.ExecutionStatus = DTSStepExecStatus.DTSStepExecStat_Completed;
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
            // A failure here also leaves the package running to the end instead of failing it, so
            // the error is only seen through tracePackageError.
            oStep.FailPackageOnError = false;
            this.goPackage.Steps.Add(oStep);
            oStep = null;
            // The task is added after the step; because the step locates it by name, both only
            // need to exist before Execute.
            this.Task_Sub1(DstTblName, strsql);



            // Execute returns after the run, tracePackageError reports any failure, and only then
            // does UnInitialize release the package; clearing goPackage keeps later calls from
            // touching the released object.
            this.goPackage.Execute();
            this.tracePackageError((DTS.Package)this.goPackage);
            this.goPackage.UnInitialize();
            this.goPackage = null;
            

            // Without a new package here the next DoExport would start from the one just released,
            // which already holds this call's connections, step and task.
            this.goPackageOld = new DTS.PackageClass();
        }

        /// <summary>
        /// Checks each step's ExecutionResult after a run and, for every step that ended in
        /// Failure, fetches its error details and shows them in an OK-only message box; successful
        /// steps produce no output.
        /// </summary>
        public void tracePackageError(DTS.Package oPackage)
        {
            long lErrCode = 0;
            string strSource;
            string strDescription;
            long lHelpContext = 0;
            string strHelpFile;
            string strInterfaceID;
            int iStepNr;
            string[] MyStr = new string[5];

            // In a checked block the loop counter and the long-to-int casts below throw on
            // overflow instead of wrapping; the casts start from 0, which fits.
            checked
            {
                int stepCount = oPackage.Steps.Count;

                // Step indexes start at 1 and end at Count, so a package with no steps skips the
                // loop.
                for (iStepNr = 1; iStepNr <= stepCount; iStepNr++)
                {
                    if (oPackage.Steps.Item(iStepNr).ExecutionResult == DTS.DTSStepExecResult.DTSStepExecResult_Failure)
                    {
                        DTS.Step oPkgStep = oPackage.Steps.Item(iStepNr);
                        int err = (int)lErrCode;
                        int context = (int)lHelpContext;
                        // err and context are out parameters, so the values copied into them from
                        // the long locals are replaced by the call's results.
                        oPkgStep.GetExecutionErrorInfo(out err, out strSource, out strDescription, out strHelpFile, out context, out strInterfaceID);
                        lHelpContext = context;
                        lErrCode = err;
                        // The five pieces form three lines, for example "DTSStep_DTSDataPumpTask_1
                        // failed", then the error source, then its description.
                        MyStr[0] = oPackage.Steps.Item(iStepNr).Name;
                        MyStr[1] = " failed\r\n";
                        MyStr[2] = strSource;
                        MyStr[3] = "\r\n";
                        MyStr[4] = strDescription;
                        // The box is modal, so the export waits until the user dismisses it.
                        Interaction.MsgBox(string.Concat(MyStr), MsgBoxStyle.OkOnly, null);
                    }
                }
            }
        }
        /// <summary>
        /// Creates the data pump task run by the single step: it reads strsql on connection 1 and
        /// writes to DstTblName on connection 2. It adds the three column copies and then the task
        /// itself to goPackage, so it only works while DoExport has that field set.
        /// </summary>
        public void Task_Sub1(string DstTblName, string strsql)
        {

            DTS.DataPumpTask2 oCustomTask1;
            DTS.Task oTask;

            oTask = this.goPackage.Tasks.New("DTSDataPumpTask");
            oCustomTask1 = (DTS.DataPumpTask2)oTask.CustomTask;
            // Must equal the step's TaskName for the step to run this task.
            oCustomTask1.Name = "DTSTask_DTSDataPumpTask_1";
            oCustomTask1.Description = "转换数据任务: 未定义";
            oCustomTask1.SourceConnectionID = 1;
            oCustomTask1.SourceSQLStatement = strsql;
            oCustomTask1.DestinationConnectionID = 2;
            oCustomTask1.DestinationObjectName = DstTblName;
            // Progress is reported every 1000 rows.
            oCustomTask1.ProgressRowCount = 1000;
            // With MaximumErrorCount 0 no failed row is tolerated; the first row error ends the
            // task.
            oCustomTask1.MaximumErrorCount = 0;
            oCustomTask1.FetchBufferSize = 1;
            // Rows go in through fast load with constraint checking, and InsertCommitSize 0
            // commits them all in a single batch.
            oCustomTask1.UseFastLoad = true;
            oCustomTask1.InsertCommitSize = 0;
            oCustomTask1.ExceptionFileColumnDelimiter = "|";
            oCustomTask1.ExceptionFileRowDelimiter = Constants.vbCrLf;
            oCustomTask1.AllowIdentityInserts = false;
            // A row range of 0 to 0 means no limit, so all rows from the query are copied.
            oCustomTask1.FirstRow = 0;
            oCustomTask1.LastRow = 0;
            oCustomTask1.FastLoadOptions = DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
            oCustomTask1.ExceptionFileOptions = DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
            oCustomTask1.DataPumpOptions = 0;


            // Only the columns named in these three transformations reach the destination; any
            // other column the query returns is left out.
            oCustomTask1_Trans_Sub1(oCustomTask1);
            oCustomTask1_Trans_Sub2(oCustomTask1);
            oCustomTask1_Trans_Sub3(oCustomTask1);


            // Added to the package once its three transformations are in place.
            this.goPackage.Tasks.Add(oTask);
            oCustomTask1 = null;
            oTask = null;
        }

        /// <summary>
        /// Single-column copy of store; the destination column has a different DataType and Flags
        /// and is nullable while the source is not, so the copy moves values into the Access type.
        /// </summary>
        public void oCustomTask1_Trans_Sub1(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Transformation2 transformation1;
            DTS.Column column1;
            DTS.Properties properties2;


            transformation1 = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation1.Name = "DTSTransformation__1";
            transformation1.TransformFlags = 63;
            transformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation1.ForceBlobsInMemory = false;
            // 1048576 is 1024 × 1024 bytes, one MiB.
            transformation1.InMemoryBlobSize = 1048576;
            transformation1.TransformPhases = 4;
            column1 = transformation1.SourceColumns.New("store", 1);
            column1.Name = "store";
            // Ordinal counts columns within this one transformation, so it is 1 for the only
            // column on each side.
            column1.Ordinal = 1;
            column1.Flags = 8;
            column1.Size = 20;
            column1.DataType = 129;
            column1.Precision = 0;
            column1.NumericScale = 0;
            column1.Nullable = false;
            transformation1.SourceColumns.Add(column1);
            column1 = null;
            column1 = transformation1.DestinationColumns.New("store", 1);
            column1.Name = "store";
            column1.Ordinal = 1;
            column1.Flags = 102;
            column1.Size = 20;
            column1.DataType = 130;
            column1.Precision = 0;
            column1.NumericScale = 0;
            column1.Nullable = true;
            transformation1.DestinationColumns.Add(column1);
            column1 = null;


            properties2 = transformation1.TransformServerProperties;
            properties2 = null;


            oCustomTask1.Transformations.Add(transformation1);
            transformation1 = null;
        }

        /// <summary>
        /// Same single-column copy as oCustomTask1_Trans_Sub1, here for style, with the same sizes,
        /// flags and type codes on both sides.
        /// </summary>
        public void oCustomTask1_Trans_Sub2(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Transformation2 transformation1;
            DTS.Column column1;
            DTS.Properties properties2;


            checked
            {

                transformation1 = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
                transformation1.Name = "DTSTransformation__2";
                transformation1.TransformFlags = 63;
                transformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
                transformation1.ForceBlobsInMemory = false;
                transformation1.InMemoryBlobSize = 1048576;
                transformation1.TransformPhases = 4;
                column1 = transformation1.SourceColumns.New("style", 1);
                column1.Name = "style";
                column1.Ordinal = 1;
                column1.Flags = 8;
                column1.Size = 20;
                column1.DataType = 129;
                column1.Precision = 0;
                column1.NumericScale = 0;
                column1.Nullable = false;
                transformation1.SourceColumns.Add(column1);
                column1 = null;
                column1 = transformation1.DestinationColumns.New("style", 1);
                column1.Name = "style";
                column1.Ordinal = 1;
                column1.Flags = 102;
                column1.Size = 20;
                column1.DataType = 130;
                column1.Precision = 0;
                column1.NumericScale = 0;
                column1.Nullable = true;
                transformation1.DestinationColumns.Add(column1);
                column1 = null;

                properties2 = transformation1.TransformServerProperties;
                properties2 = null;
                oCustomTask1.Transformations.Add(transformation1);
                transformation1 = null;
            }
        }

        /// <summary>
        /// Copies fprice from a source column declared with precision 16 and scale 4 into a
        /// destination with another DataType code and no precision or scale, so each value is
        /// converted to the destination type as it is copied.
        /// </summary>
        public void oCustomTask1_Trans_Sub3(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Transformation2 transformation1;
            DTS.Column column1;
            DTS.Properties properties2;


            checked
            {

                transformation1 = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
                transformation1.Name = "DTSTransformation__3";
                transformation1.TransformFlags = 63;
                transformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
                transformation1.ForceBlobsInMemory = false;
                transformation1.InMemoryBlobSize = 1048576;
                transformation1.TransformPhases = 4;
                column1 = transformation1.SourceColumns.New("fprice", 1);
                column1.Name = "fprice";
                column1.Ordinal = 1;
                column1.Flags = 120;
                column1.Size = 0;
                column1.DataType = 131;
                column1.Precision = 16;
                column1.NumericScale = 4;
                column1.Nullable = true;
                transformation1.SourceColumns.Add(column1);
                column1 = null;
                column1 = transformation1.DestinationColumns.New("fprice", 1);
                column1.Name = "fprice";
                column1.Ordinal = 1;
                column1.Flags = 118;
                column1.Size = 0;
                column1.DataType = 6;
                column1.Precision = 0;
                column1.NumericScale = 0;
                column1.Nullable = true;
                transformation1.DestinationColumns.Add(column1);
                column1 = null;


                properties2 = transformation1.TransformServerProperties;
                properties2 = null;
                oCustomTask1.Transformations.Add(transformation1);
                transformation1 = null;
            }
        }
    }
}
