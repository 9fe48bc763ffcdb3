/*
 * Builds and runs a DTS package that copies the result of a caller-supplied SQL query from the
 * configured SQL Server database into a named table of an Access database in the application's DB
 * folder. DoExport sets the package options and adds the SQL Server source (connection ID 1), the
 * Access destination (connection ID 2) and one step. Task_Sub1 then creates the data pump task
 * that the step names, and the three oCustomTask1_Trans_Sub methods each add one column copy to
 * it. After Execute, tracePackageError shows a message box for each failed step, and the package
 * is uninitialized and replaced so the same instance can export again.
 */
namespace DTSInterface
{
    using DTS;
    using Microsoft.VisualBasic;
    using System;
    using System.Runtime.CompilerServices;
    public class TSysUser
    {
        /// <summary>
        /// Holds the package object between exports; after each DoExport it is replaced by a fresh,
        /// unconfigured package.
        /// </summary>
        public DTS.Package goPackageOld;
        /// <summary>
        /// Set only while DoExport runs, as the Package2 view of goPackageOld; Task_Sub1 works
        /// through this field, so it is usable only after DoExport has assigned it.
        /// </summary>
        public DTS.Package2 goPackage;
        public TSysUser()
        {
            this.goPackageOld = new PackageClass();
        }
        /// <summary>
        /// DstTblName names the Access table that receives the rows, and strsql is run on SQL
        /// Server to produce them; the query's columns must include password, userid and username,
        /// which the transformations read.
        /// </summary>
        public void DoExport(string DstTblName, string strsql)
        {
            this.goPackage = (DTS.Package2) this.goPackageOld;
            this.goPackage.Name = "TSysUser";
            this.goPackage.WriteCompletionStatusToNTEventLog = false;
            // With FailOnError off, a failing step is recorded in that step's ExecutionResult, and
            // tracePackageError reads these results after Execute to report it.
            this.goPackage.FailOnError = false;
            this.goPackage.PackagePriorityClass = DTSPackagePriorityClass.DTSPriorityClass_Normal;
            this.goPackage.MaxConcurrentSteps = 4;
            this.goPackage.LineageOptions = DTSLineageOptions.DTSLineage_None;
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
            // ID 1 is the value Task_Sub1 uses as SourceConnectionID, so the two must stay equal;
            // UseTrustedConnection is false, so the UserID and Password from AppConfig are what
            // log in.
            DTS.Connection2 oConnection = (DTS.Connection2) this.goPackage.Connections.New("SQLOLEDB");
            oConnection.Name = "Microsoft OLE DB Provider for SQL Server";
            oConnection.ID = 1;
            oConnection.Reusable = true;
            oConnection.ConnectImmediate = false;
            oConnection.DataSource = App.SystemFramework.AppConfig.pSQLSvrName;
            oConnection.UserID = App.SystemFramework.AppConfig.pSQLUserName;
            oConnection.Password = App.SystemFramework.AppConfig.pSQLUserPassword;
            oConnection.ConnectionTimeout = 60;
            oConnection.Catalog = App.SystemFramework.AppConfig.pSQLDBName;
            oConnection.UseTrustedConnection = false;
            oConnection.UseDSL = false;
            this.goPackage.Connections.Add((DTS.Connection) oConnection);
            oConnection = null;
            // The Jet provider opens the Access file; ID 2 is the value Task_Sub1 uses as
            // DestinationConnectionID.
            oConnection = (DTS.Connection2) this.goPackage.Connections.New("Microsoft.Jet.OLEDB.4.0");
            oConnection.Name = "Microsoft Access";
            oConnection.ID = 2;
            oConnection.Reusable = true;
            oConnection.ConnectImmediate = false;
            // The path is the startup folder, then a DB subfolder, then the configured file name;
            // for example, a startup folder of C:\App and a name of data.mdb give
            // C:\App\DB\data.mdb.
            oConnection.DataSource = System.Windows.Forms.Application.StartupPath + @"\DB\" + App.SystemFramework.AppConfig.pAccessDBName1;
            oConnection.Password = App.SystemFramework.AppConfig.pAccessDBPassword;
            oConnection.UserID = "Admin";
            oConnection.ConnectionTimeout = 60;
            oConnection.UseTrustedConnection = false;
            oConnection.UseDSL = false;
            this.goPackage.Connections.Add((DTS.Connection) oConnection);
            oConnection = null;
            // The step is what the package schedules, and it runs the task whose name matches
            // TaskName, so the name set here has to stay identical to the name Task_Sub1 gives the
            // task.
            DTS.Step2 oStep = (DTS.Step2) this.goPackage.Steps.New();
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
            oStep.FailPackageOnError = false;
            this.goPackage.Steps.Add((DTS.Step) oStep);
            oStep = null;
            // Task_Sub1 must run before Execute, because the step cannot run until the task it
            // names is in the package's Tasks collection.
            Task_Sub1(DstTblName, strsql);
            this.goPackage.Execute();
            tracePackageError((DTS.Package) this.goPackage);
            // UnInitialize releases the package's connections and COM resources; after this the
            // package object cannot be reused, which is why a fresh one takes its place for
            // another export.
            this.goPackage.UnInitialize();
            this.goPackage = null;
            this.goPackageOld = new PackageClass();
        }
        /// <summary>
        /// Walks the steps with a 1-based index up to Count inclusive. For each step whose
        /// ExecutionResult is failure, it calls GetExecutionErrorInfo and shows one OK-only box
        /// with the step name, the error source and the description. The error code and help
        /// context are kept in lastErrorCode and lastHelpContext but are not shown, and when no
        /// step has failed no box appears.
        /// </summary>
        public void tracePackageError(DTS.Package oPackage)
        {
            int firstStep = 1;
            long lastErrorCode = 0;
            long lastHelpContext = 0;
            string source;
            string description;
            string helpFile;
            string interfaceId;
            int stepCount = oPackage.Steps.Count;
            for (int stepIndex = firstStep; stepIndex <= stepCount; stepIndex++)
            {
                if (oPackage.Steps.Item(stepIndex).ExecutionResult == DTSStepExecResult.DTSStepExecResult_Failure)
                {
                    DTS.Step oStep = oPackage.Steps.Item(stepIndex);
                    // These starting values are overwritten, because GetExecutionErrorInfo fills
                    // both through out parameters.
                    int errorCode = checked((int) lastErrorCode);
                    int helpContext = checked((int) lastHelpContext);
                    oStep.GetExecutionErrorInfo(out errorCode, out source, out description, out helpFile, out helpContext, out interfaceId);
                    lastHelpContext = helpContext;
                    lastErrorCode = errorCode;
                    Interaction.MsgBox(oPackage.Steps.Item(stepIndex).Name + " failed\r\n" + source + "\r\n" + description, MsgBoxStyle.OkOnly, null);
                }
            }
        }
        /// <summary>
        /// Creates the data pump task, gives it the name the step refers to and points it from
        /// connection 1 (query strsql) to connection 2 (table DstTblName). The three
        /// transformations are attached before the task is added to the package.
        /// </summary>
        public void Task_Sub1(string DstTblName, string strsql)
        {
            DTS.Task oTask = this.goPackage.Tasks.New("DTSDataPumpTask");
            DTS.DataPumpTask2 oCustomTask = (DTS.DataPumpTask2) oTask.CustomTask;
            oCustomTask.Name = "DTSTask_DTSDataPumpTask_1";
            oCustomTask.Description = "转换数据任务: 未定义";
            oCustomTask.SourceConnectionID = 1;
            oCustomTask.SourceSQLStatement = strsql;
            oCustomTask.DestinationConnectionID = 2;
            oCustomTask.DestinationObjectName = DstTblName;
            // Progress is reported every 1000 rows, and a MaximumErrorCount of 0 allows no failed
            // rows.
            oCustomTask.ProgressRowCount = 1000;
            oCustomTask.MaximumErrorCount = 0;
            oCustomTask.FetchBufferSize = 1;
            // Fast load is combined with the CheckConstraints option set below, so the destination
            // table's constraints are checked during the bulk insert.
            oCustomTask.UseFastLoad = true;
            oCustomTask.InsertCommitSize = 0;
            oCustomTask.ExceptionFileColumnDelimiter = "|";
            oCustomTask.ExceptionFileRowDelimiter = "\r\n";
            oCustomTask.AllowIdentityInserts = false;
            oCustomTask.FirstRow = 
            0;
            oCustomTask.LastRow = 
            0;
            oCustomTask.FastLoadOptions = DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
            oCustomTask.ExceptionFileOptions = DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
            oCustomTask.DataPumpOptions = 0;
            oCustomTask1_Trans_Sub1(oCustomTask);
            oCustomTask1_Trans_Sub2(oCustomTask);
            oCustomTask1_Trans_Sub3(oCustomTask);
            this.goPackage.Tasks.Add(oTask);
            oCustomTask = null;
            oTask = null;
        }
        /// <summary>
        /// Adds one copy transformation from source column password to destination column password.
        /// Each of the three Trans_Sub methods follows this pattern, differing only in column
        /// names, sizes and nullability.
        /// </summary>
        public void oCustomTask1_Trans_Sub1(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Column oColumn;
            DTS.Transformation2 oTransformation = (DTS.Transformation2) oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__1";
            oTransformation.TransformFlags = 0x3f;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 0x100000;
            oTransformation.TransformPhases = 4;
            // The name must match a column returned by strsql; the ordinal is 1 because this
            // transformation carries a single column.
            oColumn = oTransformation.SourceColumns.New("password", 1);
            oColumn.Name = "password";
            oColumn.Ordinal = 1;
            oColumn.Flags = 0x68;
            // The source and destination sizes are both 0xff here, so values are copied without a
            // change in length.
            oColumn.Size = 0xff;
            oColumn.DataType = 0x81;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            // The name must match a column of the Access table DstTblName.
            oColumn = oTransformation.DestinationColumns.New("password", 1);
            oColumn.Name = "password";
            oColumn.Ordinal = 1;
            oColumn.Flags = 0x66;
            oColumn.Size = 0xff;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransProps = oTransformation.TransformServerProperties;
            oTransProps = null;
            // Only a transformation added to the task's collection takes part in the pump; leaving
            // out this call would leave the column uncopied.
            oCustomTask1.Transformations.Add((DTS.Transformation) oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies userid into user_id, so the column is renamed on the way; both sides have size
        /// 20.
        /// </summary>
        public void oCustomTask1_Trans_Sub2(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Column oColumn;
            DTS.Transformation2 oTransformation = (DTS.Transformation2) oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__2";
            oTransformation.TransformFlags = 0x3f;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 0x100000;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("userid", 1);
            oColumn.Name = "userid";
            oColumn.Ordinal = 1;
            oColumn.Flags = 0x8008;
            oColumn.Size = 20;
            oColumn.DataType = 0x81;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            // The source column is declared non-nullable while the destination accepts nulls, so
            // every value the source delivers fits.
            oColumn.Nullable = false;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("user_id", 1);
            oColumn.Name = "user_id";
            oColumn.Ordinal = 1;
            oColumn.Flags = 0x66;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransProps = oTransformation.TransformServerProperties;
            oTransProps = null;
            oCustomTask1.Transformations.Add((DTS.Transformation) oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies username into user_name, both of size 20 and both nullable.
        /// </summary>
        public void oCustomTask1_Trans_Sub3(DTS.DataPumpTask2 oCustomTask1)
        {
            DTS.Column oColumn;
            DTS.Transformation2 oTransformation = (DTS.Transformation2) oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__3";
            oTransformation.TransformFlags = 0x3f;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 0x100000;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("username", 1);
            oColumn.Name = "username";
            oColumn.Ordinal = 1;
            oColumn.Flags = 0x68;
            oColumn.Size = 20;
            oColumn.DataType = 0x81;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            // This destination name differs from the source name, so the mapping depends on this
            // pairing rather than on matching names.
            oColumn = oTransformation.DestinationColumns.New("user_name", 1);
            oColumn.Name = "user_name";
            oColumn.Ordinal = 1;
            oColumn.Flags = 0x66;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransProps = oTransformation.TransformServerProperties;
            oTransProps = null;
            oCustomTask1.Transformations.Add((DTS.Transformation) oTransformation);
            oTransformation = null;
        }
    }
}
