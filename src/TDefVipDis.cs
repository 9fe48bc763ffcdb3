/*
 * Copies rows from a SQL Server query into a table of the local Access database through a DTS
 * package that is assembled in code on every export. DoExport sets the package options and adds
 * the SQL Server connection with ID 1 and the Access connection with ID 2. It also adds one step
 * whose TaskName ties it to the data pump task that Task_Sub1 builds. Task_Sub1 points the pump
 * from connection 1 to connection 2, and four helper methods each attach one column-to-column copy
 * transformation to it. After Execute, tracePackageError reports failed steps, and the package is
 * released and replaced.
 */
using System;

namespace DTSInterface
{
    /// <summary>
    /// Builds and runs one DTS package that copies the brand, discount1, discount2 and viptype
    /// columns from a SQL Server query into a table in the local Access database. DoExport leaves a
    /// fresh package when it finishes, so an instance can export again.
    /// </summary>
    public class TDefVipDis
    {
        /// <summary>
        /// Holds the package between exports through its Package interface. Only the constructor
        /// and the end of DoExport assign it a new object.
        /// </summary>
        public DTS.Package goPackageOld;
        /// <summary>
        /// The same object as goPackageOld, seen as Package2. It is set at the start of DoExport
        /// and cleared at its end, so Task_Sub1, which dereferences it, works only while DoExport
        /// is running.
        /// </summary>
        public DTS.Package2 goPackage;


        /// <summary>
        /// The package object is created here and cast to Package2 in DoExport. Each DoExport
        /// leaves a fresh one for the next call.
        /// </summary>
        public TDefVipDis()
        {
            goPackageOld = new DTS.PackageClass();
        }
        /// <summary>
        /// strsql is run on SQL Server and must yield columns named brand, discount1, discount2 and
        /// viptype. DstTblName names the Access table that receives the rows, and it must have
        /// brand, discount1, discount2 and disc_type, because the transformations name those
        /// columns. The order of the steps here matters: options, connections, step, task, Execute,
        /// error report, UnInitialize.
        /// </summary>
        public void DoExport(string DstTblName, String strsql)
        {
            // Only a cast of the existing object. All settings below go onto the package that the
            // constructor or the previous export created.
            goPackage = (DTS.Package2)goPackageOld;
            goPackage.Name = "TDefVipDis";
            goPackage.WriteCompletionStatusToNTEventLog = false;
            // With FailOnError false, a step failure is not relied on to surface from Execute.
            // Instead, the step results are read back afterwards by tracePackageError.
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

            // Connection ID 1 is the SQL Server source, and Task_Sub1 refers to it through
            // SourceConnectionID, so the two numbers must stay equal. Server, login, password and
            // database all come from AppConfig, and SQL authentication is used because
            // UseTrustedConnection is false.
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

            // Connection ID 2 is the Access destination, matched by DestinationConnectionID in
            // Task_Sub1.
            newConnection = (DTS.Connection2)goPackage.Connections.New("Microsoft.Jet.OLEDB.4.0");
            newConnection.Name = "Microsoft Access";
            newConnection.ID = 2;
            newConnection.Reusable = true;
            newConnection.ConnectImmediate = false;
            // The database file is expected in a DB folder under the application's startup
            // directory. For example, startup path X and file name Y give X\DB\Y.
            newConnection.DataSource = System.Windows.Forms.Application.StartupPath + "\\DB\\" + App.SystemFramework.AppConfig.pAccessDBName1;
            newConnection.Password = App.SystemFramework.AppConfig.pAccessDBPassword;
            // Admin is the Jet default user account, paired here with the Access database password
            // from AppConfig.
            newConnection.UserID = "Admin";
            newConnection.ConnectionTimeout = 60;
            newConnection.UseTrustedConnection = false;
            newConnection.UseDSL = false;
            goPackage.Connections.Add((DTS.Connection)newConnection);
            newConnection = null;

            // The single step runs the task whose Name equals this step's TaskName. Task_Sub1
            // gives the pump that same name, so renaming one without the other leaves the step
            // with no task to run.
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

            // The task is added after the step and connections exist and before Execute, so the
            // step can find it by name when the package runs.
            Task_Sub1(DstTblName, strsql);
            goPackage.Execute();
            // Step results are read after Execute returns and before UnInitialize releases the
            // package, while they are still available.
            tracePackageError((DTS.Package)goPackage);
            // This releases the package's COM resources. The package cannot be run again after
            // this call, so a fresh one takes its place.
            goPackage.UnInitialize();

            goPackage = null;
            // goPackage stays null until the next DoExport casts this new object.
            goPackageOld = new DTS.PackageClass();
        }
        /// <summary>
        /// Checks each step's ExecutionResult, and for a step marked Failure fetches its error
        /// details with GetExecutionErrorInfo. It then shows the step name, error source and
        /// description in a modal message box, so each failure blocks the caller until the user
        /// closes the box. Steps with any other result are passed over without a message.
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
            // DTS collections are indexed from 1, so the loop runs from 1 through Count inclusive.
            // With the single step DoExport adds, at most one message appears.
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
        /// Creates the data pump task that moves the query result from connection 1 into DstTblName
        /// on connection 2, attaches the copy transformations and adds the task to goPackage. It
        /// therefore must run while DoExport has goPackage set.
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
            // The table name is used exactly as passed in, with no quoting or checking here.
            datapump.DestinationObjectName = DstTblName;
            // Progress is reported once per 1000 rows.
            datapump.ProgressRowCount = 1000;
            // A MaximumErrorCount of 0 lets no row error pass, so the first failing row fails the
            // task. FirstRow and LastRow of 0 below leave the row range unrestricted.
            datapump.MaximumErrorCount = 0;
            datapump.FetchBufferSize = 1;
            datapump.UseFastLoad = true;
            // A commit size of 0 inserts all rows as a single batch rather than committing in
            // chunks.
            datapump.InsertCommitSize = 0;
            datapump.ExceptionFileColumnDelimiter = "|";
            datapump.ExceptionFileRowDelimiter = "\r\n";
            datapump.AllowIdentityInserts = false;
            datapump.FirstRow = 0;
            datapump.LastRow = 0;
            datapump.FastLoadOptions = DTS.DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
            datapump.ExceptionFileOptions = DTS.DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
            datapump.DataPumpOptions = 0;

            // Each call adds one transformation with a single source and destination column pair.
            // Copying another column means writing another method like these and calling it here.
            oCustomTask1_Trans_Sub1(datapump);
            oCustomTask1_Trans_Sub2(datapump);
            oCustomTask1_Trans_Sub3(datapump);
            oCustomTask1_Trans_Sub4(datapump);

            // The task is added to the package only after all its transformations are attached.
            goPackage.Tasks.Add(newTask);
            datapump = null;

            newTask = null;
        }

        /// <summary>
        /// Adds the copy transformation that carries the brand column of the query into the brand
        /// column of the destination table. The source and destination declare different DataType
        /// codes and Flags, and the copy transformation moves the value between those declared
        /// types.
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
            newColumn = newTransformation.SourceColumns.New("brand", 1);
            newColumn.Name = "brand";
            // Ordinal is 1 because the transformation owns only one column on each side. The
            // ordinal counts within this transformation, not within the query result.
            newColumn.Ordinal = 1;
            newColumn.Flags = 8;
            newColumn.Size = 20;
            newColumn.DataType = 129;
            newColumn.Precision = 0;
            newColumn.NumericScale = 0;
            newColumn.Nullable = false;
            newTransformation.SourceColumns.Add(newColumn);
            newColumn = null;

            // The destination column name must exist in DstTblName. Here it equals the source
            // name.
            newColumn = newTransformation.DestinationColumns.New("brand", 1);
            newColumn.Name = "brand";
            newColumn.Ordinal = 1;
            newColumn.Flags = 102;
            newColumn.Size = 20;
            newColumn.DataType = 130;
            newColumn.Precision = 0;
            newColumn.NumericScale = 0;
            newColumn.Nullable = true;
            newTransformation.DestinationColumns.Add(newColumn);
            newColumn = null;

            DTS.Properties oProperties = newTransformation.TransformServerProperties;
            oProperties = null;

            // New only creates the transformation; it becomes part of the pump once it is added to
            // the Transformations collection.
            oCustomTask1.Transformations.Add(newTransformation);
            newTransformation = null;

        }
        /// <summary>
        /// Same shape as the brand transformation, but for discount1. The source declares precision
        /// 6 and scale 4, while the destination uses a different type code with precision and scale
        /// left at 0.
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
            newColumn = newTransformation.SourceColumns.New("discount1", 1);
            newColumn.Name = "discount1";
            newColumn.Ordinal = 1;
            newColumn.Flags = 24;
            newColumn.Size = 0;
            newColumn.DataType = 131;
            newColumn.Precision = 6;
            newColumn.NumericScale = 4;
            newColumn.Nullable = false;
            newTransformation.SourceColumns.Add(newColumn);
            newColumn = null;

            newColumn = newTransformation.DestinationColumns.New("discount1", 1);
            newColumn.Name = "discount1";
            newColumn.Ordinal = 1;
            newColumn.Flags = 118;
            newColumn.Size = 0;
            newColumn.DataType = 6;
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
        /// Copies discount2 with exactly the same type, flag and size settings that
        /// oCustomTask1_Trans_Sub2 uses for discount1.
        /// </summary>
        public void oCustomTask1_Trans_Sub3(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Transformation2 newTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            newTransformation.Name = "DTSTransformation__3";
            newTransformation.TransformFlags = 63;
            newTransformation.ForceSourceBlobsBuffered = DTS.DTSForceMode.DTSForceMode_Default;
            newTransformation.ForceBlobsInMemory = false;
            newTransformation.InMemoryBlobSize = 1048576;
            newTransformation.TransformPhases = 4;

            DTS.Column newColumn;
            newColumn = newTransformation.SourceColumns.New("discount2", 1);
            newColumn.Name = "discount2";
            newColumn.Ordinal = 1;
            newColumn.Flags = 24;
            newColumn.Size = 0;
            newColumn.DataType = 131;
            newColumn.Precision = 6;
            newColumn.NumericScale = 4;
            newColumn.Nullable = false;
            newTransformation.SourceColumns.Add(newColumn);
            newColumn = null;

            newColumn = newTransformation.DestinationColumns.New("discount2", 1);
            newColumn.Name = "discount2";
            newColumn.Ordinal = 1;
            newColumn.Flags = 118;
            newColumn.Size = 0;
            newColumn.DataType = 6;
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
        /// Carries the source column viptype into the destination column disc_type, the one pair
        /// among the four whose names differ. Renaming either side means changing both the New call
        /// and the Name line for that side. Both sides declare the same DataType code.
        /// </summary>
        public void oCustomTask1_Trans_Sub4(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Transformation2 newTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            newTransformation.Name = "DTSTransformation__4";
            newTransformation.TransformFlags = 63;
            newTransformation.ForceSourceBlobsBuffered = DTS.DTSForceMode.DTSForceMode_Default;
            newTransformation.ForceBlobsInMemory = false;
            newTransformation.InMemoryBlobSize = 1048576;
            newTransformation.TransformPhases = 4;

            DTS.Column newColumn;
            newColumn = newTransformation.SourceColumns.New("viptype", 1);
            newColumn.Name = "viptype";
            newColumn.Ordinal = 1;
            newColumn.Flags = 24;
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

    }
}
