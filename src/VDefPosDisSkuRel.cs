/*
 * Copies rows returned by strsql from SQL Server into the table DstTblName in the application's
 * Access database, through a one-step DTS package built afresh for each DoExport call. DoExport
 * sets the package options, adds connection 1 for SQL Server, connection 2 for the Jet file and
 * one step, and then calls Task_Sub1. Task_Sub1 adds the data pump task with three copy
 * transformations, one each for flowno, store and abolished. After Execute, tracePackageError
 * reports failed steps in message boxes, and the package is uninitialized and replaced so that the
 * same instance can export again.
 */
using System;
using DTS;
namespace DTSInterface
{
    public class VDefPosDisSkuRel
    {
        /// <summary>
        /// This is the package that the next DoExport configures; the constructor creates the first
        /// one, and each DoExport replaces it at the end.
        /// </summary>
        public DTS.Package goPackageOld;
        /// <summary>
        /// Set from goPackageOld when DoExport starts and cleared when it ends; Task_Sub1 reaches
        /// the package only through this field.
        /// </summary>
        public DTS.Package2 goPackage;
        public VDefPosDisSkuRel()
        {
            // The first package; each DoExport leaves a fresh one for the next call.
            goPackageOld = new DTS.PackageClass();
        }

        // DoExport
        // This is the entry point.

        public void DoExport(string DstTblName, string strsql)
        {
            // Only the interface changes with this cast; goPackage and goPackageOld then refer to
            // the same package object.
            goPackage = (DTS.Package2)goPackageOld;
            goPackage.Name = "VDefPosDisSkuRel";
            goPackage.WriteCompletionStatusToNTEventLog = false;
            // Step failures do not fail the package, because FailOnError is false here and
            // FailPackageOnError is false on the step; tracePackageError finds them afterwards.
            goPackage.FailOnError = false;
            goPackage.PackagePriorityClass = DTS.DTSPackagePriorityClass.DTSPriorityClass_Normal;
            // With one step in the package, this limit of 4 concurrent steps never comes into
            // play.
            goPackage.MaxConcurrentSteps = 4;
            goPackage.LineageOptions = DTS.DTSLineageOptions.DTSLineage_None;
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

            // These values come from AppConfig on every export and are not cached here.
            string gsSQLSvrName = App.SystemFramework.AppConfig.pSQLSvrName;

            string gsSQLDBName = App.SystemFramework.AppConfig.pSQLDBName;

            string gsSQLUserName = App.SystemFramework.AppConfig.pSQLUserName;

            string gsSQLUserPassword = App.SystemFramework.AppConfig.pSQLUserPassword;

            // The Access path is the startup directory plus \DB\ plus the configured file name, so
            // the file must be placed in that subfolder.
            string gsAccessDBName = System.Windows.Forms.Application.StartupPath + "\\DB\\" + App.SystemFramework.AppConfig.pAccessDBName1;

            string gsAccessDBPassword = App.SystemFramework.AppConfig.pAccessDBPassword;

            //SQL Server for OLE DB
            oConnection = (DTS.Connection2)goPackage.Connections.New("SQLOLEDB");

            oConnection.Name = "Microsoft OLE DB Provider for SQL Server";
            // Task_Sub1's SourceConnectionID of 1 selects this SQL Server connection.
            oConnection.ID = 1;
            oConnection.Reusable = true;
            oConnection.ConnectImmediate = false;
            oConnection.DataSource = gsSQLSvrName;
            oConnection.UserID = gsSQLUserName;
            oConnection.Password = gsSQLUserPassword;
            // The timeout is given in seconds, one minute here.
            oConnection.ConnectionTimeout = 60;
            oConnection.Catalog = gsSQLDBName;
            oConnection.UseTrustedConnection = false;
            oConnection.UseDSL = false;

            // New only creates the connection; this Add places it in the package.
            goPackage.Connections.Add((DTS.Connection)oConnection);
            oConnection = null;

            //Microsoft Access
            oConnection = (DTS.Connection2)goPackage.Connections.New("Microsoft.Jet.OLEDB.4.0");

            oConnection.Name = "Microsoft Access";
            // Task_Sub1's DestinationConnectionID of 2 selects this Access connection as the
            // target.
            oConnection.ID = 2;
            oConnection.Reusable = true;
            oConnection.ConnectImmediate = false;
            oConnection.DataSource = gsAccessDBName;
            oConnection.Password = gsAccessDBPassword;
            // The Jet login name is fixed to Admin; the password is taken from configuration.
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
            // This name must match the Name that Task_Sub1 gives the data pump task, because that
            // match is what lets the step run the task.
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
            // A failure of this step stays in its ExecutionResult for tracePackageError and does
            // not fail the package.
            oStep.FailPackageOnError = false;
            goPackage.Steps.Add((DTS.Step)oStep);
            oStep = null;

            // Create the Package Tasks
            Task_Sub1(DstTblName, strsql);

            // The task that the step names has been added by Task_Sub1 just before this call, so
            // it is present when Execute runs.
            goPackage.Execute();

            // Results are checked before UnInitialize releases the package.
            tracePackageError((DTS.Package)goPackage);

            // UnInitialize releases the package's resources; a new PackageClass then takes its
            // place in goPackageOld, so the next DoExport starts from an empty package.
            goPackage.UnInitialize();

            goPackage = null;
            goPackageOld = new DTS.PackageClass();
        }

        /// <summary>
        /// Shows a modal message box for every step whose ExecutionResult is Failure, holding the
        /// step name with " failed", the error source and the description on separate lines;
        /// nothing is shown when every step succeeded.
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
            // The loop is 1-based and includes Count, matching how the Steps collection is
            // indexed.
            for (iStep = 1; iStep <= nSCount; iStep++)
            {
                if (oPackage.Steps.Item(iStep).ExecutionResult == DTS.DTSStepExecResult.DTSStepExecResult_Failure)
                {
                    oPackage.Steps.Item(iStep).GetExecutionErrorInfo(out pErrorCode, out Source, out Description, out HelpFile, out pHelpContext, out IDofInterfaceWithError);

                    sMsg = oPackage.Steps.Item(iStep).Name + " failed\r\n" + Source + "\r\n" + Description;
                    Microsoft.VisualBasic.Interaction.MsgBox(sMsg);
                }
            }
        }

        // Task_Sub1

        public void Task_Sub1(string DstTblName, string strsql)
        {
            DTS.DataPumpTask2 oCustomTask1;

            // This method uses goPackage, which only DoExport sets, so it has to be called from
            // DoExport after that assignment.
            DTS.Task oTask = goPackage.Tasks.New("DTSDataPumpTask");
            oCustomTask1 = (DTS.DataPumpTask2)oTask.CustomTask;

            // The step's TaskName in DoExport refers to this name.
            oCustomTask1.Name = "DTSTask_DTSDataPumpTask_1";
            oCustomTask1.Description = "转换数据任务: 未定义";
            oCustomTask1.SourceConnectionID = 1;

            // The result of strsql is the row source for the three column copies added below.
            oCustomTask1.SourceSQLStatement = strsql;

            oCustomTask1.DestinationConnectionID = 2;

            // Rows go into the Access table named by DstTblName, used as given.
            oCustomTask1.DestinationObjectName = DstTblName;

            oCustomTask1.ProgressRowCount = 1000;
            oCustomTask1.MaximumErrorCount = 0;
            oCustomTask1.FetchBufferSize = 1;
            oCustomTask1.UseFastLoad = true;
            oCustomTask1.InsertCommitSize = 0;
            // The exception file separates fields with | and rows with a carriage return and line
            // feed.
            oCustomTask1.ExceptionFileColumnDelimiter = "|";
            oCustomTask1.ExceptionFileRowDelimiter = "\r\n";
            oCustomTask1.AllowIdentityInserts = false;
            oCustomTask1.FirstRow = 0;
            oCustomTask1.LastRow = 0;
            oCustomTask1.FastLoadOptions = DTS.DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
            oCustomTask1.ExceptionFileOptions = DTS.DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
            oCustomTask1.DataPumpOptions = 0;


            // Three single-column copies are added in this order: flowno, store, abolished.
            oCustomTask1_Trans_Sub1(oCustomTask1);
            oCustomTask1_Trans_Sub2(oCustomTask1);
            oCustomTask1_Trans_Sub3(oCustomTask1);

            // Add the new task to the package
            goPackage.Tasks.Add(oTask);
            oCustomTask1 = null;
            oTask = null;
        }
        /// <summary>
        /// Adds the copy for flowno; the source and destination carry different DataType codes, and
        /// both sides are described as not nullable.
        /// </summary>
        public void oCustomTask1_Trans_Sub1(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Column oColumn;
            DTS.Transformation2 oTransformation;

            // Create the transformation object

            oTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");

            // The three transformations are named __1 to __3, one per method.
            oTransformation.Name = "DTSTransformation__1";

            oTransformation.TransformFlags = 63;

            oTransformation.ForceSourceBlobsBuffered = DTS.DTSForceMode.DTSForceMode_Default;

            oTransformation.ForceBlobsInMemory = false;

            // 1048576 equals 1024 × 1024.
            oTransformation.InMemoryBlobSize = 1048576;

            oTransformation.TransformPhases = 4;

            // The following code creates a column and sets its properties
            oColumn = oTransformation.SourceColumns.New("flowno", 1);

            // Ordinal 1 is this column's place in the transformation's own one-column list.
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
            // The transformation belongs to the task only after this Add.
            oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Adds the copy for store; both sides give Size 20, and the destination is described as
        /// nullable while the source is not.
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
            oColumn = oTransformation.SourceColumns.New("store", 1);

            oColumn.Name = "store";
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
            oColumn = oTransformation.DestinationColumns.New("store", 1);

            oColumn.Name = "store";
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
        /// Adds the copy for abolished, the last transformation; both sides are described as not
        /// nullable, and their DataType codes differ.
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
            oColumn = oTransformation.SourceColumns.New("abolished", 1);

            oColumn.Name = "abolished";
            oColumn.Ordinal = 1;
            oColumn.Flags = 24;
            oColumn.Size = 0;
            oColumn.DataType = 17;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = false;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;

            // The following code creates a column and sets its properties
            oColumn = oTransformation.DestinationColumns.New("abolished", 1);

            oColumn.Name = "abolished";
            oColumn.Ordinal = 1;
            oColumn.Flags = 86;
            oColumn.Size = 0;
            oColumn.DataType = 11;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = false;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties objProperties = oTransformation.TransformServerProperties;
            objProperties = null;
            // Once this Add returns, Task_Sub1 goes on to add the finished task to the package.
            oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
            oTransformation = null;
        }
    }
}
