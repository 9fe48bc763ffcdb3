/*
 * Builds a DTS package in code and runs it once, copying the rows of a SQL Server query into one
 * table of an Access database in the program's DB folder. DoExport sets the package options, adds
 * connection 1 (SQL Server), connection 2 (Access) and a single step, then Task_Sub1 adds the
 * data-pump task that joins them. That task carries five one-column copies: payway, ifcash,
 * ifcharge, DefaultCharge and paywayname become payway, IfCash, IfCharge, DefaultCharge and
 * describ. After Execute, failed steps are reported in message boxes, and the used package is
 * uninitialized and swapped for a new one.
 */
using System;
using DTS;

namespace DTSInterface
{
    /// <summary>
    /// Builds and runs a one-step data-pump package that copies payment-method rows from SQL Server
    /// into a local Access table. DoExport leaves a fresh package in goPackageOld at the end, so an
    /// instance can run it again.
    /// </summary>
    public class TDefPayWay
    {
        /// <summary>
        /// Holds the package the next DoExport call will configure. It is created by the
        /// constructor and replaced with a new PackageClass at the end of each DoExport that
        /// completes.
        /// </summary>
        public Package goPackageOld;
        /// <summary>
        /// Package2 view of goPackageOld during a run. Task_Sub1 uses it to add the task, and it is
        /// set back to null after a completed run.
        /// </summary>
        public Package2 goPackage;

        /// <summary>
        /// Supplies the first package so that DoExport can start configuring at once.
        /// </summary>
        public TDefPayWay() => goPackageOld = new PackageClass();

        /// <summary>
        /// strsql runs on SQL Server and its rows go into the Access table DstTblName. The query
        /// must return payway, ifcash, ifcharge, DefaultCharge and paywayname, and the table must
        /// have payway, IfCash, IfCharge, DefaultCharge and describ.
        /// </summary>
        public void DoExport(string DstTblName, string strsql)
        {
            // Casting reuses the object in goPackageOld rather than creating another package.
            this.goPackage = (Package2)this.goPackageOld;
            this.goPackage.Name = "TDefPayWay";
            this.goPackage.WriteCompletionStatusToNTEventLog = false;
            // With FailOnError off, step failures are not handled here; tracePackageError reports
            // them after Execute.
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
            Connection2 sqlConnection;
            (sqlConnection = (Connection2)this.goPackage.Connections.New("SQLOLEDB")).Name = "Microsoft OLE DB Provider for SQL Server";
            // Task_Sub1 reads from connection ID 1, so this ID and SourceConnectionID must agree.
            sqlConnection.ID = 1;
            sqlConnection.Reusable = true;
            sqlConnection.ConnectImmediate = false;
            // Server, catalog and SQL login come from AppConfig. Because UseTrustedConnection is
            // false below, this user name and password are what the provider receives.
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
            // Task_Sub1 writes to connection ID 2, so this ID and DestinationConnectionID must
            // agree.
            accessConnection.ID = 2;
            accessConnection.Reusable = true;
            accessConnection.ConnectImmediate = false;
            // The Access file is looked up under the executable's folder: StartupPath C:\App with
            // pAccessDBName1 pay.mdb gives C:\App\DB\pay.mdb.
            accessConnection.DataSource = System.Windows.Forms.Application.StartupPath + "\\DB\\" + App.SystemFramework.AppConfig.pAccessDBName1;
            accessConnection.Password = App.SystemFramework.AppConfig.pAccessDBPassword;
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
            // The task is built here, after the step exists and before Execute, because Execute
            // runs whatever the package holds at that moment.
            this.Task_Sub1(DstTblName, strsql);
            // An exception from Execute bypasses the report and the reset below, leaving goPackage
            // set and goPackageOld holding the used package.
            this.goPackage.Execute();
            // Shows a message box per failed step; nothing about the outcome is returned to the
            // caller.
            this.tracePackageError((Package)this.goPackage);
            // After UnInitialize, goPackage is cleared and a new PackageClass replaces the used
            // one, so a later DoExport rebuilds everything on an empty package.
            this.goPackage.UnInitialize();
            this.goPackage = null;
            this.goPackageOld = new PackageClass();
        }

        /// <summary>
        /// Checks every step of oPackage in index order and, for each failed one, shows a box with
        /// the step name followed by "failed", then the error source and description. If no step
        /// failed, no box appears.
        /// </summary>
        public void tracePackageError(Package oPackage)
        {
            int errorCode = 0;
            int helpContext = 0;
            int stepCount = oPackage.Steps.Count;
            // The loop starts at 1 and includes Count because Steps.Item is 1-based.
            for (int index = 1; index <= stepCount; ++index)
            {
                if (oPackage.Steps.Item(index).ExecutionResult == DTSStepExecResult.DTSStepExecResult_Failure)
                {
                    int code = errorCode;
                    int context = helpContext;
                    string source;
                    string description;
                    // errorCode and helpContext receive each failed step's code and help context,
                    // so they end with the last failure's values. The message uses only source and
                    // description, and the two discarded strings are dropped.
                    oPackage.Steps.Item(index).GetExecutionErrorInfo(out code, out source, out description, out string _, out context, out string _);
                    helpContext = context;
                    errorCode = code;
                    Microsoft.VisualBasic.Interaction.MsgBox(oPackage.Steps.Item(index).Name + " failed\r\n" + source + "\r\n" + description);
                }
            }
        }

        /// <summary>
        /// Adds the data-pump task that reads strsql through connection 1 and loads table
        /// DstTblName through connection 2, with the five column mappings attached before the task
        /// is added to goPackage.
        /// </summary>
        public void Task_Sub1(string DstTblName, string strsql)
        {
            Task task = this.goPackage.Tasks.New("DTSDataPumpTask");
            DataPumpTask2 customTask = (DataPumpTask2)task.CustomTask;
            // The step's TaskName in DoExport points at this name, so the two must match exactly.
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
            // The five transformations are added in this order, one column each; a destination
            // column that none of them names is not written.
            this.oCustomTask1_Trans_Sub1(customTask);
            this.oCustomTask1_Trans_Sub2(customTask);
            this.oCustomTask1_Trans_Sub3(customTask);
            this.oCustomTask1_Trans_Sub4(customTask);
            this.oCustomTask1_Trans_Sub5(customTask);
            // The task is added to the package only after its transformations are attached.
            this.goPackage.Tasks.Add(task);
        }

        /// <summary>
        /// Copies payway to payway. Like each transformation here, it has one column on each side,
        /// which is why both columns use Ordinal 1.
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
            (column = transformation2.SourceColumns.New("payway", 1)).Name = "payway";
            column.Ordinal = 1;
            column.Flags = 96;
            // The source declares size 2 with type code 129, the destination size 4 with type code
            // 130, so the copy converts between differently declared columns.
            column.Size = 2;
            column.DataType = 129;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = true;
            transformation2.SourceColumns.Add(column);
            Column destinationColumn;
            (destinationColumn = transformation2.DestinationColumns.New("payway", 1)).Name = "payway";
            destinationColumn.Ordinal = 1;
            destinationColumn.Flags = 102;
            destinationColumn.Size = 4;
            destinationColumn.DataType = 130;
            destinationColumn.Precision = 0;
            destinationColumn.NumericScale = 0;
            destinationColumn.Nullable = true;
            transformation2.DestinationColumns.Add(destinationColumn);
            Properties transformServerProperties = transformation2.TransformServerProperties;
            oCustomTask1.Transformations.Add((Transformation)transformation2);
        }

        /// <summary>
        /// Copies ifcash into IfCash. Only the case of the name differs, yet the destination name
        /// is written as IfCash here.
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
            (column = transformation2.SourceColumns.New("ifcash", 1)).Name = "ifcash";
            column.Ordinal = 1;
            column.Flags = 24;
            column.Size = 0;
            // Source type code 17 maps to destination type code 11 here, and again for ifcharge
            // and DefaultCharge. All three columns are declared not nullable on both sides, so
            // every row must supply each of them.
            column.DataType = 17;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = false;
            transformation2.SourceColumns.Add(column);
            Column destinationColumn;
            (destinationColumn = transformation2.DestinationColumns.New("IfCash", 1)).Name = "IfCash";
            destinationColumn.Ordinal = 1;
            destinationColumn.Flags = 86;
            destinationColumn.Size = 0;
            destinationColumn.DataType = 11;
            destinationColumn.Precision = 0;
            destinationColumn.NumericScale = 0;
            destinationColumn.Nullable = false;
            transformation2.DestinationColumns.Add(destinationColumn);
            Properties transformServerProperties = transformation2.TransformServerProperties;
            oCustomTask1.Transformations.Add((Transformation)transformation2);
        }

        /// <summary>
        /// Copies ifcharge into IfCharge, declared exactly like the ifcash mapping above.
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
            (column = transformation2.SourceColumns.New("ifcharge", 1)).Name = "ifcharge";
            column.Ordinal = 1;
            column.Flags = 24;
            column.Size = 0;
            column.DataType = 17;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = false;
            transformation2.SourceColumns.Add(column);
            Column destinationColumn;
            (destinationColumn = transformation2.DestinationColumns.New("IfCharge", 1)).Name = "IfCharge";
            destinationColumn.Ordinal = 1;
            destinationColumn.Flags = 86;
            destinationColumn.Size = 0;
            destinationColumn.DataType = 11;
            destinationColumn.Precision = 0;
            destinationColumn.NumericScale = 0;
            destinationColumn.Nullable = false;
            transformation2.DestinationColumns.Add(destinationColumn);
            Properties transformServerProperties = transformation2.TransformServerProperties;
            oCustomTask1.Transformations.Add((Transformation)transformation2);
        }

        /// <summary>
        /// Copies DefaultCharge under the same name, with the same declarations as the ifcash and
        /// ifcharge mappings.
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
            (column = transformation2.SourceColumns.New("DefaultCharge", 1)).Name = "DefaultCharge";
            column.Ordinal = 1;
            column.Flags = 24;
            column.Size = 0;
            column.DataType = 17;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = false;
            transformation2.SourceColumns.Add(column);
            Column destinationColumn;
            (destinationColumn = transformation2.DestinationColumns.New("DefaultCharge", 1)).Name = "DefaultCharge";
            destinationColumn.Ordinal = 1;
            destinationColumn.Flags = 86;
            destinationColumn.Size = 0;
            destinationColumn.DataType = 11;
            destinationColumn.Precision = 0;
            destinationColumn.NumericScale = 0;
            destinationColumn.Nullable = false;
            transformation2.DestinationColumns.Add(destinationColumn);
            Properties transformServerProperties = transformation2.TransformServerProperties;
            oCustomTask1.Transformations.Add((Transformation)transformation2);
        }

        /// <summary>
        /// Copies paywayname into describ, so the query must return paywayname while the table must
        /// have describ.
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
            (column = transformation2.SourceColumns.New("paywayname", 1)).Name = "paywayname";
            column.Ordinal = 1;
            column.Flags = 8;
            column.Size = 20;
            column.DataType = 129;
            column.Precision = 0;
            column.NumericScale = 0;
            column.Nullable = false;
            transformation2.SourceColumns.Add(column);
            Column destinationColumn;
            (destinationColumn = transformation2.DestinationColumns.New("describ", 1)).Name = "describ";
            destinationColumn.Ordinal = 1;
            destinationColumn.Flags = 102;
            // The destination declares size 30 against the source's 20, so any source value of the
            // declared size fits. The source is not nullable while describ is nullable.
            destinationColumn.Size = 30;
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
