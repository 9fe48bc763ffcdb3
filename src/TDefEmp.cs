/*
 * Builds a DTS package in code and runs it once to copy the rows of a SQL Server query into one
 * table of an Access database in the program's DB folder. DoExport sets the package options, adds
 * connection 1 (SQL Server), connection 2 (Access) and one step, then calls Task_Sub1. Task_Sub1
 * adds a data-pump task that reads from connection 1, writes to connection 2, and carries five
 * single-column copy transformations built by the oCustomTask1_Trans_Sub methods. After Execute,
 * tracePackageError shows a message box for each failed step, and the used package is
 * uninitialized and replaced by a new one.
 */
using System;
using DTS;

namespace DTSInterface
{
    /// <summary>
    /// Builds and runs a one-step data-pump package that copies employee rows from SQL Server into
    /// a table of the local Access database. DoExport leaves a fresh package in goPackageOld at the
    /// end, so an instance can run it again.
    /// </summary>
    public class TDefEmp
    {
        /// <summary>
        /// Package that the next DoExport call configures and runs. The constructor fills it, and a
        /// run that reaches the end of DoExport refills it with a new PackageClass, so the next
        /// call starts from an unconfigured package.
        /// </summary>
        public Package goPackageOld;
        /// <summary>
        /// Package2 view of the same object as goPackageOld, used while DoExport builds and runs
        /// the package. Task_Sub1 adds its task through this field, so the field must be set before
        /// that call. It is null again after a run that completes.
        /// </summary>
        public Package2 goPackage;

        /// <summary>
        /// Creates the first package so that DoExport can cast and configure it without a separate
        /// setup call.
        /// </summary>
        public TDefEmp() => goPackageOld = new PackageClass();

        /// <summary>
        /// strsql is the query run on SQL Server and DstTblName is the Access table that receives
        /// its rows; both pass unchanged to Task_Sub1. The query's result columns and the table's
        /// columns must carry the names the five transformations use: store, sex, posdis, empid,
        /// empname in, and store, sex, posdis, emp_id, emp_name out.
        /// </summary>
        public void DoExport(string DstTblName, string strsql)
        {
            // The cast exposes the extended package settings set below; goPackage and goPackageOld
            // refer to one object for the rest of the run.
            this.goPackage = (Package2)this.goPackageOld;
            this.goPackage.Name = "TDefEmp";
            this.goPackage.WriteCompletionStatusToNTEventLog = false;
            // FailOnError is off, so a step failure is not handled at this point.
            // tracePackageError reads each step's result after Execute instead.
            this.goPackage.FailOnError = false;
            this.goPackage.PackagePriorityClass = DTSPackagePriorityClass.DTSPriorityClass_Normal;
            this.goPackage.MaxConcurrentSteps = 4;
            this.goPackage.LineageOptions = DTSLineageOptions.DTSLineage_None;
            // The package runs in a transaction that commits automatically at read-committed
            // isolation. The step below sets JoinTransactionIfPresent to false.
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
            Connection2 sqlConnection;
            (sqlConnection = (Connection2)this.goPackage.Connections.New("SQLOLEDB")).Name = "Microsoft OLE DB Provider for SQL Server";
            // ID 1 is the value Task_Sub1 assigns to SourceConnectionID. Changing it here means
            // changing it there too.
            sqlConnection.ID = 1;
            sqlConnection.Reusable = true;
            sqlConnection.ConnectImmediate = false;
            // Server, catalog and login all come from AppConfig. UseTrustedConnection is false
            // below, so this user name and password are the credentials sent.
            sqlConnection.DataSource = App.SystemFramework.AppConfig.pSQLSvrName;
            sqlConnection.UserID = App.SystemFramework.AppConfig.pSQLUserName;
            sqlConnection.Password = App.SystemFramework.AppConfig.pSQLUserPassword;
            sqlConnection.ConnectionTimeout = 60;
            sqlConnection.Catalog = App.SystemFramework.AppConfig.pSQLDBName;
            sqlConnection.UseTrustedConnection = false;
            sqlConnection.UseDSL = false;
            this.goPackage.Connections.Add((Connection)sqlConnection);
            Connection2 accessConnection;
            (accessConnection = (Connection2)this.goPackage.Connections.New("Microsoft.Jet.OLEDB.4.0")).Name = "Microsoft Access";
            // ID 2 is the value Task_Sub1 assigns to DestinationConnectionID, which makes this Jet
            // connection the write side of the copy.
            accessConnection.ID = 2;
            accessConnection.Reusable = true;
            accessConnection.ConnectImmediate = false;
            // The path is built from the folder of the running program: with StartupPath C:\App
            // and pAccessDBName1 data.mdb, the result is C:\App\DB\data.mdb. The file must
            // therefore sit in a DB subfolder beside the executable.
            accessConnection.DataSource = System.Windows.Forms.Application.StartupPath + "\\DB\\" + App.SystemFramework.AppConfig.pAccessDBName1;
            accessConnection.Password = App.SystemFramework.AppConfig.pAccessDBPassword;
            // Jet is opened as user Admin, with the database password taken from AppConfig.
            accessConnection.UserID = "Admin";
            accessConnection.ConnectionTimeout = 60;
            accessConnection.UseTrustedConnection = false;
            accessConnection.UseDSL = false;
            this.goPackage.Connections.Add((Connection)accessConnection);
            Step2 step;
            (step = (Step2)this.goPackage.Steps.New()).Name = "DTSStep_DTSDataPumpTask_1";
            step.Description = "转换数据任务: 未定义";
            step.ExecutionStatus = DTSStepExecStatus.DTSStepExecStat_Completed;
            step.TaskName = "DTSTask_DTSDataPumpTask_1";
            step.CommitSuccess = false;
            step.RollbackFailure = false;
            step.ScriptLanguage = "VBScript";
            step.AddGlobalVariables = true;
            step.RelativePriority = DTSStepRelativePriority.DTSStepRelativePriority_Normal;
            step.CloseConnection = false;
            step.ExecuteInMainThread = false;
            step.IsPackageDSORowset = false;
            step.JoinTransactionIfPresent = false;
            step.DisableStep = false;
            step.FailPackageOnError = false;
            this.goPackage.Steps.Add((Step)step);
            // The package gets its task only here, so this call must come before Execute.
            this.Task_Sub1(DstTblName, strsql);
            // If Execute throws, the error report and the reset below are skipped: goPackage stays
            // set and goPackageOld still holds the used package.
            this.goPackage.Execute();
            // Failures surface only as message boxes, one per failed step, and DoExport returns no
            // status to its caller.
            this.tracePackageError((Package)this.goPackage);
            // After UnInitialize, goPackage is cleared and a new PackageClass is stored, so a
            // later DoExport rebuilds the connections, step and task on an empty package.
            this.goPackage.UnInitialize();
            this.goPackage = null;
            this.goPackageOld = new PackageClass();
        }

        /// <summary>
        /// Walks every step of oPackage and shows one message box for each step whose
        /// ExecutionResult is failure. Each box holds the step name, then the error source and
        /// description on separate lines. A package with no steps, or no failed ones, shows
        /// nothing, and nothing is returned.
        /// </summary>
        public void tracePackageError(Package oPackage)
        {
            int errorCode = 0;
            int helpContext = 0;
            int stepCount = oPackage.Steps.Count;
            // Steps.Item is indexed from 1, so the loop runs from 1 to Count inclusive.
            for (int index = 1; index <= stepCount; ++index)
            {
                if (oPackage.Steps.Item(index).ExecutionResult == DTSStepExecResult.DTSStepExecResult_Failure)
                {
                    int code = errorCode;
                    int context = helpContext;
                    string source;
                    string description;
                    // Only source and description reach the message. The code and help context are
                    // copied into errorCode and helpContext, so after the loop those locals hold
                    // the values of the last failed step. The two strings bound to discards are
                    // dropped.
                    oPackage.Steps.Item(index).GetExecutionErrorInfo(out code, out source, out description, out string _, out context, out string _);
                    helpContext = context;
                    errorCode = code;
                    // Example: a failed step named DTSStep_DTSDataPumpTask_1 gives a box whose
                    // first line is "DTSStep_DTSDataPumpTask_1 failed", followed by the source and
                    // then the description.
                    Microsoft.VisualBasic.Interaction.MsgBox(oPackage.Steps.Item(index).Name + " failed\r\n" + source + "\r\n" + description);
                }
            }
        }

        /// <summary>
        /// Creates the data-pump task that runs strsql on connection 1 and writes into DstTblName
        /// on connection 2. It then attaches the five column mappings and adds the task to
        /// goPackage. It needs goPackage set, which DoExport does before calling it.
        /// </summary>
        public void Task_Sub1(string DstTblName, string strsql)
        {
            Task task = this.goPackage.Tasks.New("DTSDataPumpTask");
            DataPumpTask2 customTask = (DataPumpTask2)task.CustomTask;
            // The step built in DoExport refers to this exact name through its TaskName, so the
            // two strings must stay identical.
            customTask.Name = "DTSTask_DTSDataPumpTask_1";
            customTask.Description = "转换数据任务: 未定义";
            customTask.SourceConnectionID = 1;
            customTask.SourceSQLStatement = strsql;
            customTask.DestinationConnectionID = 2;
            customTask.DestinationObjectName = DstTblName;
            customTask.ProgressRowCount = 1000;
            customTask.MaximumErrorCount = 0;
            customTask.FetchBufferSize = 1;
            customTask.UseFastLoad = true;
            customTask.InsertCommitSize = 0;
            customTask.ExceptionFileColumnDelimiter = "|";
            customTask.ExceptionFileRowDelimiter = "\r\n";
            customTask.AllowIdentityInserts = false;
            customTask.FirstRow = 0;
            customTask.LastRow = 0;
            customTask.FastLoadOptions = DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
            customTask.ExceptionFileOptions = DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
            customTask.DataPumpOptions = 0;
            // Each call adds one copy transformation, and the calls run in this order. Destination
            // columns named in none of the five are not written by this task.
            this.oCustomTask1_Trans_Sub1(customTask);
            this.oCustomTask1_Trans_Sub2(customTask);
            this.oCustomTask1_Trans_Sub3(customTask);
            this.oCustomTask1_Trans_Sub4(customTask);
            this.oCustomTask1_Trans_Sub5(customTask);
            // The task joins the package only after all five transformations are attached, so it
            // is added fully configured.
            this.goPackage.Tasks.Add(task);
        }

        /// <summary>
        /// Copies source column store into destination column store. Like the other four
        /// transformations, this one has exactly one column on each side, so both columns take
        /// Ordinal 1.
        /// </summary>
        public void oCustomTask1_Trans_Sub1(DataPumpTask2 oCustomTask1)
        {
            Transformation2 transformation2 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation2.Name = "DTSTransformation__1";
            transformation2.TransformFlags = 63;
            transformation2.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation2.ForceBlobsInMemory = false;
            transformation2.InMemoryBlobSize = 1048576;
            transformation2.TransformPhases = 4;
            Column column;
            (column = transformation2.SourceColumns.New("store", 1)).Name = "store";
            column.Ordinal = 1;
            column.Flags = 104;
            column.Size = 20;
            // Both sides declare size 20 but different DataType codes (129 in, 130 out), so the
            // copy converts between the two types.
            column.DataType = 129;
            column.Precision = 0;
            column.NumericScale = 0;
            // store is nullable on both sides, so a null source value can be written as null.
            column.Nullable = true;
            transformation2.SourceColumns.Add(column);
            Column destinationColumn;
            (destinationColumn = transformation2.DestinationColumns.New("store", 1)).Name = "store";
            destinationColumn.Ordinal = 1;
            destinationColumn.Flags = 102;
            destinationColumn.Size = 20;
            destinationColumn.DataType = 130;
            destinationColumn.Precision = 0;
            destinationColumn.NumericScale = 0;
            destinationColumn.Nullable = true;
            transformation2.DestinationColumns.Add(destinationColumn);
            Properties transformServerProperties = transformation2.TransformServerProperties;
            oCustomTask1.Transformations.Add((Transformation)transformation2);
        }

        /// <summary>
        /// Copies sex. The source is declared not nullable, with size 0 and type code 2; the
        /// destination is nullable, with size 1 and type code 130. Each converted value must
        /// therefore fit the destination's declared size of 1.
        /// </summary>
        public void oCustomTask1_Trans_Sub2(DataPumpTask2 oCustomTask1)
        {
            Transformation2 transformation2 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation2.Name = "DTSTransformation__2";
            transformation2.TransformFlags = 63;
            transformation2.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation2.ForceBlobsInMemory = false;
            transformation2.InMemoryBlobSize = 1048576;
            transformation2.TransformPhases = 4;
            Column column;
            (column = transformation2.SourceColumns.New("sex", 1)).Name = "sex";
            column.Ordinal = 1;
            column.Flags = 24;
            column.Size = 0;
            column.DataType = 2;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = false;
            transformation2.SourceColumns.Add(column);
            Column destinationColumn;
            (destinationColumn = transformation2.DestinationColumns.New("sex", 1)).Name = "sex";
            destinationColumn.Ordinal = 1;
            destinationColumn.Flags = 102;
            destinationColumn.Size = 1;
            destinationColumn.DataType = 130;
            destinationColumn.Precision = 0;
            destinationColumn.NumericScale = 0;
            destinationColumn.Nullable = true;
            transformation2.DestinationColumns.Add(destinationColumn);
            Properties transformServerProperties = transformation2.TransformServerProperties;
            oCustomTask1.Transformations.Add((Transformation)transformation2);
        }

        /// <summary>
        /// Copies posdis between two columns with type code 131. The source declares precision 6
        /// and scale 4, the destination precision 18 and scale 2. A source value such as 12.3456
        /// has four fractional digits, more than the two the destination's scale provides.
        /// </summary>
        public void oCustomTask1_Trans_Sub3(DataPumpTask2 oCustomTask1)
        {
            Transformation2 transformation2 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation2.Name = "DTSTransformation__3";
            transformation2.TransformFlags = 63;
            transformation2.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation2.ForceBlobsInMemory = false;
            transformation2.InMemoryBlobSize = 1048576;
            transformation2.TransformPhases = 4;
            Column column;
            (column = transformation2.SourceColumns.New("posdis", 1)).Name = "posdis";
            column.Ordinal = 1;
            column.Flags = 120;
            column.Size = 0;
            column.DataType = 131;
            column.Precision = 6;
            column.NumericScale = 4;
            column.Nullable = true;
            transformation2.SourceColumns.Add(column);
            Column destinationColumn;
            (destinationColumn = transformation2.DestinationColumns.New("posdis", 1)).Name = "posdis";
            destinationColumn.Ordinal = 1;
            destinationColumn.Flags = 118;
            destinationColumn.Size = 0;
            destinationColumn.DataType = 131;
            destinationColumn.Precision = 18;
            destinationColumn.NumericScale = 2;
            destinationColumn.Nullable = true;
            transformation2.DestinationColumns.Add(destinationColumn);
            Properties transformServerProperties = transformation2.TransformServerProperties;
            oCustomTask1.Transformations.Add((Transformation)transformation2);
        }

        /// <summary>
        /// Renames empid to emp_id during the copy, so the query must return empid while the table
        /// must have emp_id.
        /// </summary>
        public void oCustomTask1_Trans_Sub4(DataPumpTask2 oCustomTask1)
        {
            Transformation2 transformation2 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation2.Name = "DTSTransformation__4";
            transformation2.TransformFlags = 63;
            transformation2.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation2.ForceBlobsInMemory = false;
            transformation2.InMemoryBlobSize = 1048576;
            transformation2.TransformPhases = 4;
            Column column;
            (column = transformation2.SourceColumns.New("empid", 1)).Name = "empid";
            column.Ordinal = 1;
            column.Flags = 32776;
            column.Size = 20;
            column.DataType = 129;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = false;
            transformation2.SourceColumns.Add(column);
            Column destinationColumn;
            (destinationColumn = transformation2.DestinationColumns.New("emp_id", 1)).Name = "emp_id";
            destinationColumn.Ordinal = 1;
            destinationColumn.Flags = 70;
            destinationColumn.Size = 20;
            destinationColumn.DataType = 130;
            destinationColumn.Precision = 0;
            destinationColumn.NumericScale = 0;
            // emp_id is declared not nullable, as is the source column, so every row the query
            // returns must carry an empid value.
            destinationColumn.Nullable = false;
            transformation2.DestinationColumns.Add(destinationColumn);
            Properties transformServerProperties = transformation2.TransformServerProperties;
            oCustomTask1.Transformations.Add((Transformation)transformation2);
        }

        /// <summary>
        /// Renames empname to emp_name. Both sides declare size 20; the source is declared not
        /// nullable, the destination nullable.
        /// </summary>
        public void oCustomTask1_Trans_Sub5(DataPumpTask2 oCustomTask1)
        {
            Transformation2 transformation2 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            transformation2.Name = "DTSTransformation__5";
            transformation2.TransformFlags = 63;
            transformation2.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation2.ForceBlobsInMemory = false;
            transformation2.InMemoryBlobSize = 1048576;
            transformation2.TransformPhases = 4;
            Column column;
            (column = transformation2.SourceColumns.New("empname", 1)).Name = "empname";
            column.Ordinal = 1;
            column.Flags = 8;
            column.Size = 20;
            column.DataType = 129;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = false;
            transformation2.SourceColumns.Add(column);
            Column destinationColumn;
            (destinationColumn = transformation2.DestinationColumns.New("emp_name", 1)).Name = "emp_name";
            destinationColumn.Ordinal = 1;
            destinationColumn.Flags = 102;
            destinationColumn.Size = 20;
            destinationColumn.DataType = 130;
            destinationColumn.Precision = 0;
            destinationColumn.NumericScale = 0;
            destinationColumn.Nullable = true;
            transformation2.DestinationColumns.Add(destinationColumn);
            Properties transformServerProperties = transformation2.TransformServerProperties;
            oCustomTask1.Transformations.Add((Transformation)transformation2);
        }
    }
}
