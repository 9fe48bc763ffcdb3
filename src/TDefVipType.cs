/*
 * Copies the viptype and viptypename columns of a SQL Server query into the disc_type and
 * type_name columns of a local Access table, through a DTS package built in code on every export.
 * DoExport sets the package options, SQL Server connection 1, Access connection 2 and one step
 * that is tied by name to the pump task Task_Sub1 builds with two copy transformations. After
 * Execute, each failed step is shown in a message box, and the package is released and replaced so
 * the instance can export again.
 */
using System;

namespace DTSInterface
{
    /// <summary>
    /// Builds and runs one DTS package that copies member type codes and names from a SQL Server
    /// query into a table in the local Access database. An instance can export again.
    /// </summary>
    public class TDefVipType
    {
        /// <summary>
        /// Holds the package between exports, created by the constructor and again at the end of
        /// each DoExport.
        /// </summary>
        public DTS.Package goPackageOld;
        /// <summary>
        /// The same object as goPackageOld, seen as Package2. It is non-null only during DoExport,
        /// and Task_Sub1 depends on that.
        /// </summary>
        public DTS.Package2 goPackage;


        /// <summary>
        /// The package is created here and replaced with a fresh one at the end of DoExport, so
        /// the next export starts from an empty package.
        /// </summary>
        public TDefVipType()
        {
            goPackageOld = new DTS.PackageClass();
        }
        /// <summary>
        /// strsql must yield columns named viptype and viptypename. The table named by DstTblName
        /// must have disc_type and type_name, since the two transformations bind to those names.
        /// </summary>
        public void DoExport(string DstTblName, String strsql)
        {
            goPackage = (DTS.Package2)goPackageOld;
            goPackage.Name = "TDefVipType";
            goPackage.WriteCompletionStatusToNTEventLog = false;
            // Step failures are not relied on to surface from Execute. tracePackageError reads
            // them from the steps afterwards.
            goPackage.FailOnError = false;
            goPackage.PackagePriorityClass = DTS.DTSPackagePriorityClass.DTSPriorityClass_Normal;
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

            // ID 1 must match SourceConnectionID in Task_Sub1. It uses SQL authentication with
            // server, login, password and database taken from AppConfig.
            DTS.Connection2 newConnection = (DTS.Connection2)goPackage.Connections.New("SQLOLEDB");
            newConnection.Name = "Microsoft OLE DB Provider for SQL Server";
            newConnection.ID = 1;
            newConnection.Reusable = true;
            newConnection.ConnectImmediate = false;
            newConnection.DataSource = App.SystemFramework.AppConfig.pSQLSvrName;
            newConnection.UserID = App.SystemFramework.AppConfig.pSQLUserName;
            newConnection.Password = App.SystemFramework.AppConfig.pSQLUserPassword;
            newConnection.ConnectionTimeout = 60;
            newConnection.Catalog = App.SystemFramework.AppConfig.pSQLDBName;
            newConnection.UseTrustedConnection = false;
            newConnection.UseDSL = false;
            goPackage.Connections.Add((DTS.Connection)newConnection);
            newConnection = null;

            // ID 2 must match DestinationConnectionID. The Access file is opened from the DB
            // folder under the startup directory as the Jet Admin user.
            newConnection = (DTS.Connection2)goPackage.Connections.New("Microsoft.Jet.OLEDB.4.0");
            newConnection.Name = "Microsoft Access";
            newConnection.ID = 2;
            newConnection.Reusable = true;
            newConnection.ConnectImmediate = false;
            newConnection.DataSource = System.Windows.Forms.Application.StartupPath + "\\DB\\" + App.SystemFramework.AppConfig.pAccessDBName1;
            newConnection.Password = App.SystemFramework.AppConfig.pAccessDBPassword;
            newConnection.UserID = "Admin";
            newConnection.ConnectionTimeout = 60;
            newConnection.UseTrustedConnection = false;
            newConnection.UseDSL = false;
            goPackage.Connections.Add((DTS.Connection)newConnection);
            newConnection = null;

            // The step finds its work through TaskName, which must equal the Name that Task_Sub1
            // gives the pump.
            DTS.Step2 newStep = (DTS.Step2)goPackage.Steps.New();
            newStep.Name = "DTSStep_DTSDataPumpTask_1";
            newStep.Description = "转换数据任务: 未定义";
            newStep.ExecutionStatus = DTS.DTSStepExecStatus.DTSStepExecStat_Completed;
            newStep.TaskName = "DTSTask_DTSDataPumpTask_1";
            newStep.CommitSuccess = false;
            newStep.RollbackFailure = false;
            newStep.ScriptLanguage = "VBScript";
            newStep.AddGlobalVariables = true;
            newStep.RelativePriority = DTS.DTSStepRelativePriority.DTSStepRelativePriority_Normal;
            newStep.CloseConnection = false;
            newStep.ExecuteInMainThread = false;
            newStep.IsPackageDSORowset = false;
            newStep.JoinTransactionIfPresent = false;
            newStep.DisableStep = false;
            newStep.FailPackageOnError = false;
            goPackage.Steps.Add(newStep);
            newStep = null;

            Task_Sub1(DstTblName, strsql);
            goPackage.Execute();
            // Step results are read here, before UnInitialize releases the package.
            tracePackageError((DTS.Package)goPackage);
            // This releases the package's COM resources. A fresh package takes its place for the
            // next export.
            goPackage.UnInitialize();

            goPackage = null;
            goPackageOld = new DTS.PackageClass();
        }
        /// <summary>
        /// For each step whose ExecutionResult is Failure, GetExecutionErrorInfo supplies the
        /// source and description. These are shown with the step name in a modal message box that
        /// blocks until closed.
        /// </summary>
        public void tracePackageError(DTS.Package oPackage)
        {
            Int32 lErr;
            string sInterfaceID;
            Int32 lErrCode = default(Int32);
            Int32 lHelpContext;
            string sErrDetail = null;
            string sHelpFile;
            string sSource;
            Int32 i;
            var stepCount = oPackage.Steps.Count;
            // Indexing starts at 1, as in all DTS collections, and includes Count.
            for (i = 1; i <= stepCount; i++)
            {
                if ((oPackage.Steps.Item(i).ExecutionResult == DTS.DTSStepExecResult.DTSStepExecResult_Failure))
                {
                    DTS.Step step = oPackage.Steps.Item(i);
                    lErr = lErrCode;
                    lHelpContext = lErrCode;
                    step.GetExecutionErrorInfo(out lErr, out sSource, out sErrDetail, out sHelpFile, out lHelpContext, out sInterfaceID);
                    lErrCode = lHelpContext;
                    lErrCode = lErr;
                    Microsoft.VisualBasic.Interaction.MsgBox((oPackage.Steps.Item(i).Name + " failed\r\n" + sSource + "\r\n" + sErrDetail));
                }
            }
        }
        /// <summary>
        /// Builds the pump from connection 1 to DstTblName on connection 2, attaches both
        /// transformations and adds it to goPackage, so it only works while DoExport has goPackage
        /// set.
        /// </summary>
        public void Task_Sub1(string DstTblName, string strsql)
        {
            DTS.Task newTask = goPackage.Tasks.New("DTSDataPumpTask");
            DTS.DataPumpTask2 datapump = (DTS.DataPumpTask2)newTask.CustomTask;
            datapump.Name = "DTSTask_DTSDataPumpTask_1";
            datapump.Description = "转换数据任务: 未定义";
            datapump.SourceConnectionID = 1;
            datapump.SourceSQLStatement = strsql;
            datapump.DestinationConnectionID = 2;
            datapump.DestinationObjectName = DstTblName;
            datapump.ProgressRowCount = 1000;
            // With no row errors allowed, the first bad row fails the task. The FirstRow and
            // LastRow values of 0 leave the row range unrestricted, and InsertCommitSize 0 inserts
            // everything as one batch.
            datapump.MaximumErrorCount = 0;
            datapump.FetchBufferSize = 1;
            datapump.UseFastLoad = true;
            datapump.InsertCommitSize = 0;
            datapump.ExceptionFileColumnDelimiter = "|";
            datapump.ExceptionFileRowDelimiter = "\r\n";
            datapump.AllowIdentityInserts = false;
            datapump.FirstRow = 0;
            datapump.LastRow = 0;
            datapump.FastLoadOptions = DTS.DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
            datapump.ExceptionFileOptions = DTS.DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
            datapump.DataPumpOptions = 0;

            // One transformation per column pair. A further column needs another such method and a
            // call here.
            oCustomTask1_Trans_Sub1(datapump);
            oCustomTask1_Trans_Sub2(datapump);

            goPackage.Tasks.Add(newTask);
            datapump = null;

            newTask = null;
        }

        /// <summary>
        /// Copies the source viptype into the destination disc_type. Both sides declare the same
        /// DataType code, and the names differ, so each side names its own column.
        /// </summary>
        public void oCustomTask1_Trans_Sub1(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Transformation2 newTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            newTransformation.Name = "DTSTransformation__1";
            newTransformation.TransformFlags = 63;
            newTransformation.ForceSourceBlobsBuffered = DTS.DTSForceMode.DTSForceMode_Default;
            newTransformation.ForceBlobsInMemory = false;
            newTransformation.InMemoryBlobSize = 1048576;
            newTransformation.TransformPhases = 4;

            DTS.Column newColumn;
            newColumn = newTransformation.SourceColumns.New("viptype", 1);
            newColumn.Name = "viptype";
            newColumn.Ordinal = 1;
            newColumn.Flags = 32792;
            newColumn.Size = 0;
            newColumn.DataType = 2;
            newColumn.Precision = 0;
            newColumn.NumericScale = 0;
            newColumn.Nullable = false;
            newTransformation.SourceColumns.Add(newColumn);
            newColumn = null;

            newColumn = newTransformation.DestinationColumns.New("disc_type", 1);
            newColumn.Name = "disc_type";
            newColumn.Ordinal = 1;
            newColumn.Flags = 118;
            newColumn.Size = 0;
            newColumn.DataType = 2;
            newColumn.Precision = 0;
            newColumn.NumericScale = 0;
            newColumn.Nullable = true;
            newTransformation.DestinationColumns.Add(newColumn);
            newColumn = null;

            DTS.Properties oProperties = newTransformation.TransformServerProperties;
            oProperties = null;

            oCustomTask1.Transformations.Add(newTransformation);
            newTransformation = null;

        }
        /// <summary>
        /// Copies viptypename into type_name. The source declares Size 255 while the destination
        /// declares Size 50, and their DataType codes also differ.
        /// </summary>
        public void oCustomTask1_Trans_Sub2(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Transformation2 newTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            newTransformation.Name = "DTSTransformation__2";
            newTransformation.TransformFlags = 63;
            newTransformation.ForceSourceBlobsBuffered = DTS.DTSForceMode.DTSForceMode_Default;
            newTransformation.ForceBlobsInMemory = false;
            newTransformation.InMemoryBlobSize = 1048576;
            newTransformation.TransformPhases = 4;

            DTS.Column newColumn;
            newColumn = newTransformation.SourceColumns.New("viptypename", 1);
            newColumn.Name = "viptypename";
            newColumn.Ordinal = 1;
            newColumn.Flags = 8;
            newColumn.Size = 255;
            newColumn.DataType = 129;
            newColumn.Precision = 0;
            newColumn.NumericScale = 0;
            newColumn.Nullable = false;
            newTransformation.SourceColumns.Add(newColumn);
            newColumn = null;

            newColumn = newTransformation.DestinationColumns.New("type_name", 1);
            newColumn.Name = "type_name";
            newColumn.Ordinal = 1;
            newColumn.Flags = 102;
            newColumn.Size = 50;
            newColumn.DataType = 130;
            newColumn.Precision = 0;
            newColumn.NumericScale = 0;
            newColumn.Nullable = true;
            newTransformation.DestinationColumns.Add(newColumn);
            newColumn = null;

            DTS.Properties oProperties = newTransformation.TransformServerProperties;
            oProperties = null;

            // Only once it is added to the pump's Transformations does the transformation take
            // part in the copy.
            oCustomTask1.Transformations.Add(newTransformation);
            newTransformation = null;

        }

    }
}
