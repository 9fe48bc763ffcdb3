/*
 * Sends a caller-supplied SELECT from SQL Server into an Access table through a DTS package that
 * DoExport builds on each call: a SQL Server connection with ID 1 and a Jet connection with ID 2,
 * both read from AppConfig, plus one step. Task_Sub1 then adds a data pump task whose three copy
 * transformations map buyer_id, store and st_name. Task_Sub1 reads goPackage, so it works only
 * after DoExport has assigned that field. After Execute, tracePackageError reports failed steps by
 * message box.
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
    /// Copies the store list into a local Access table with a one-step DTS package. The structure
    /// matches TDefSku but uses three columns, and an instance can run DoExport again.
    /// </summary>
    public class TDefStore
    {
        /// <summary>
        /// Holds the package that DoExport configures next. While DoExport runs, goPackage points
        /// at this same object through the Package2 interface.
        /// </summary>
        public DTS.Package goPackageOld;
        /// <summary>
        /// Null before the first export and again after each export completes.
        /// </summary>
        public DTS.Package2 goPackage;

        public TDefStore()
        {
            goPackageOld = new PackageClass();
        }

        /// <summary>
        /// strsql must return columns named buyer_id, store and st_name, and DstTblName must name
        /// an Access table that has them, because the three transformations refer to these columns
        /// by name.
        /// </summary>
        public void DoExport(string DstTblName,string strsql)
        {
            // This is a reference cast, so the settings below configure the object held in
            // goPackageOld.
            goPackage = (DTS.Package2)this.goPackageOld;
            goPackage.Name = "TDefStore";
            goPackage.WriteCompletionStatusToNTEventLog = false;
            // Failing on error is off here and on the step, so a failed copy becomes visible only
            // through the step result that tracePackageError reads.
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
            // The ID of 1 here must agree with SourceConnectionID in Task_Sub1.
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
            goPackage.Connections.Add(connection2_1);
            connection2_1 = null;
            // ID 2 is the connection that DestinationConnectionID in Task_Sub1 refers to.
            DTS.Connection2 connection2_2 = (DTS.Connection2)goPackage.Connections.New("Microsoft.Jet.OLEDB.4.0");
            connection2_2.Name = "Microsoft Access";
            connection2_2.ID = 2;
            connection2_2.Reusable = true;
            connection2_2.ConnectImmediate = false;
            // Resolves to the DB folder under the executable's folder. For example,
            // C:\App\DB\x.mdb when the program starts from C:\App and pAccessDBName1 is x.mdb.
            connection2_2.DataSource = System.Windows.Forms.Application.StartupPath + "\\DB\\" + App.SystemFramework.AppConfig.pAccessDBName1;
            connection2_2.Password = App.SystemFramework.AppConfig.pAccessDBPassword;
            connection2_2.UserID = "Admin";
            connection2_2.ConnectionTimeout = 60;
            connection2_2.UseTrustedConnection = false;
            connection2_2.UseDSL = false;
            goPackage.Connections.Add(connection2_2);
            connection2_2 = null;
            // The step's TaskName ties it to the pump task by name, so it must match the name
            // Task_Sub1 sets.
            DTS.Step2 step2 = (DTS.Step2)goPackage.Steps.New();
            step2.Name = "DTSStep_DTSDataPumpTask_1";
            step2.Description = "转换数据任务: 未定义";
            step2.ExecutionStatus = DTS.DTSStepExecStatus.DTSStepExecStat_Completed;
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
            // The task is created after both connections are added, because it refers to them by
            // ID.
            Task_Sub1(DstTblName,strsql);
            // Blocks until the step has run. A failure is not reported here.
            goPackage.Execute();
            tracePackageError((DTS.Package)goPackage);
            // The package is released after the error check, and a fresh one takes its place for
            // the next export.
            goPackage.UnInitialize();
            goPackage = null;
            goPackageOld = new PackageClass();
        }

        /// <summary>
        /// Goes through steps 1 to Count, since DTS collections start at 1. For each step whose
        /// result is Failure, it reads the error info and shows the step name, source and
        /// description in a modal message box. A run with no failed step shows nothing.
        /// </summary>
        public void tracePackageError(DTS.Package oPackage)
        {
            // The casts inside this checked block only ever convert values that came from int, so
            // they never overflow.
            checked
            {
                long lErrCode = 0;
                long lHelpContext = 0;
                int stepCount = oPackage.Steps.Count;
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
                        step.GetExecutionErrorInfo(out Error, out Source, out Description, out HelpFile, out HelpContext, out InterfaceID);
                        lHelpContext = HelpContext;
                        lErrCode = Error;
                        Interaction.MsgBox(oPackage.Steps.Item(index).Name + " failed\r\n" + Source + "\r\n" + Description, MsgBoxStyle.OkOnly, null);
                    }
                    ++index;
                }
            }
        }

        public void Task_Sub1(string DstTblName,string strsql)
        {
            // The generic Task from New carries the pump in CustomTask. The settings below
            // configure the task that Add attaches at the end.
            DTS.Task task = this.goPackage.Tasks.New("DTSDataPumpTask");
            DTS.DataPumpTask2 dataPumpTask2 = (DTS.DataPumpTask2)task.CustomTask;
            // This is the name the step's TaskName refers to.
            dataPumpTask2.Name = "DTSTask_DTSDataPumpTask_1";
            dataPumpTask2.Description = "转换数据任务: 未定义";
            dataPumpTask2.SourceConnectionID = 1;
            // The query runs on connection 1 and its rows go to DstTblName on connection 2.
            dataPumpTask2.SourceSQLStatement = strsql;
            dataPumpTask2.DestinationConnectionID = 2;
            dataPumpTask2.DestinationObjectName = DstTblName;
            dataPumpTask2.ProgressRowCount = 1000;
            // A limit of 0 allows no row errors.
            dataPumpTask2.MaximumErrorCount = 0;
            dataPumpTask2.FetchBufferSize = 1;
            dataPumpTask2.UseFastLoad = true;
            dataPumpTask2.InsertCommitSize = 0;
            dataPumpTask2.ExceptionFileColumnDelimiter = "|";
            dataPumpTask2.ExceptionFileRowDelimiter = "\r\n";
            dataPumpTask2.AllowIdentityInserts = false;
            dataPumpTask2.FirstRow = 0;
            dataPumpTask2.LastRow = 0;
            dataPumpTask2.FastLoadOptions = DTS.DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
            dataPumpTask2.ExceptionFileOptions = DTS.DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
            dataPumpTask2.DataPumpOptions = 0;
            // Three single-column transformations, added in this order with the distinct names
            // DTSTransformation__1 to __3.
            oCustomTask1_Trans_Sub1(dataPumpTask2);
            oCustomTask1_Trans_Sub2(dataPumpTask2);
            oCustomTask1_Trans_Sub3(dataPumpTask2);
            // Added only after its transformations are attached.
            this.goPackage.Tasks.Add(task);
            dataPumpTask2 = null;
            task = null;
        }

        /// <summary>
        /// Copies buyer_id one to one. The single source Column and the single destination Column
        /// each take Ordinal 1.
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
            DTS.Column column1 = transformation2.SourceColumns.New("buyer_id", 1);
            column1.Name = "buyer_id";
            column1.Ordinal = 1;
            column1.Flags = 8;
            column1.Size = 20;
            column1.DataType = 129;
            column1.Precision = 0;
            column1.NumericScale = 0;
            column1.Nullable = false;
            transformation2.SourceColumns.Add(column1);
            column1 = null;
            DTS.Column column2 = transformation2.DestinationColumns.New("buyer_id", 1);
            column2.Name = "buyer_id";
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
        /// Copies store. Its source Flags differ from those of buyer_id and st_name, while its Size
        /// is 20 on both sides.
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
            DTS.Column column1 = transformation2.SourceColumns.New("store", 1);
            column1.Name = "store";
            column1.Ordinal = 1;
            column1.Flags = 32776;
            column1.Size = 20;
            column1.DataType = 129;
            column1.Precision = 0;
            column1.NumericScale = 0;
            column1.Nullable = false;
            transformation2.SourceColumns.Add(column1);
            column1 = null;
            DTS.Column column2 = transformation2.DestinationColumns.New("store", 1);
            column2.Name = "store";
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
        /// Copies st_name, with Size 255 on both sides, the widest column of this task.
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
            DTS.Column column1 = transformation2.SourceColumns.New("st_name", 1);
            column1.Name = "st_name";
            column1.Ordinal = 1;
            column1.Flags = 8;
            column1.Size = 255;
            column1.DataType = 129;
            column1.Precision = 0;
            column1.NumericScale = 0;
            column1.Nullable = false;
            transformation2.SourceColumns.Add(column1);
            column1 = null;
            DTS.Column column2 = transformation2.DestinationColumns.New("st_name", 1);
            column2.Name = "st_name";
            column2.Ordinal = 1;
            column2.Flags = 102;
            column2.Size = 255;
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
