/*
 * Copies the rows of a SQL query, run on a SQL Server database, into a table of an Access database
 * file by building and running a DTS package in code. DoExport sets up the package with two
 * connections (ID 1 for SQL Server, ID 2 for the Access file) and one step, then calls Task_Sub1.
 * Task_Sub1 creates the data pump task that reads from connection 1 and writes to connection 2,
 * and calls the seventeen oCustomTask1_Trans_Sub methods, each of which adds a one-column copy
 * transformation. After the package runs, tracePackageError shows a message box for each step that
 * failed. The methods share the package through fields, so Task_Sub1 only works while DoExport has
 * goPackage set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using VB = Microsoft.VisualBasic;
using VA = Microsoft.VisualBasic.CompilerServices;
using App.SystemFramework ;


using DTS;
using Convert = System.Convert;


namespace DTSInterface
{
    /// <summary>
    /// Holds the package while it is being built. Callers use DoExport; the other public methods
    /// only work as steps inside it.
    /// </summary>
    public class VDefPosDis
    {
        /// <summary>
        /// Holds a created package that has not been used yet. The constructor and the end of
        /// DoExport fill it, and DoExport casts it into goPackage.
        /// </summary>
        public DTS.Package goPackageOld;
        /// <summary>
        /// The package that DoExport is building and running. Task_Sub1 adds its task to this
        /// package, so it must not be null when Task_Sub1 runs. It is null between calls.
        /// </summary>
        public DTS.Package2 goPackage;
        /// <summary>
        /// Creates the first package up front so the first DoExport call has one to cast to
        /// Package2.
        /// </summary>
        public VDefPosDis()
        {
            goPackageOld = new DTS.PackageClass();
        }
        /// <summary>
        /// Builds, runs and releases one package per call. strsql is the source query, run on the
        /// SQL Server connection. DstTblName is the Access table that receives the rows. The steps
        /// must run in this order: package settings, connections, step, task, Execute, error
        /// report, release. Task_Sub1 reads goPackage, and the error report reads step results that
        /// only exist after Execute.
        /// </summary>
        public void DoExport(string DstTblName, string strsql)
        {
                // Relies on the constructor having set goPackageOld. The end of this method puts a
                // fresh package there, so a second call on the same instance has one to cast.
                goPackage = (Package2)goPackageOld;
                goPackage.Name = "VDefPosDis";
                goPackage.WriteCompletionStatusToNTEventLog = false;
                // With FailOnError off, a failed step does not stop the package as a whole. The
                // failures are found afterward from each step's ExecutionResult in
                // tracePackageError.
                goPackage.FailOnError = false;
                goPackage.PackagePriorityClass = DTSPackagePriorityClass.DTSPriorityClass_Normal;
                // The package has only one step, so this limit of four never comes into play here.
                goPackage.MaxConcurrentSteps = 4;
                goPackage.LineageOptions = DTSLineageOptions.DTSLineage_None;
                // These three settings give the package a read-committed transaction that commits
                // itself. The step below sets JoinTransactionIfPresent to false, so it does not
                // enlist in that transaction.
                goPackage.UseTransaction = true;
                goPackage.TransactionIsolationLevel = DTSIsolationLevel.DTSIsoLevel_ReadCommitted;
                goPackage.AutoCommitTransaction = true;
                goPackage.RepositoryMetadataOptions = DTSRepositoryMetadataOptions.DTSReposMetadata_Default;
                goPackage.UseOLEDBServiceComponents = true;
                goPackage.LogToSQLServer = false;
                goPackage.LogServerFlags = DTSSQLServerStorageFlags.DTSSQLStgFlag_Default;
                goPackage.FailPackageOnLogFailure = false;
                goPackage.ExplicitGlobalVariables = false;
                goPackage.PackageType = DTSPackageType.DTSPkgType_Default;
                // Source connection for the data pump. Its ID of 1 is the value Task_Sub1 uses as
                // SourceConnectionID, so the two numbers must stay equal.
                Connection2 oConnection = (Connection2)goPackage.Connections.New("SQLOLEDB");
                oConnection.Name = "Microsoft OLE DB Provider for SQL Server";
                oConnection.ID = 1;
                oConnection.Reusable = true;
                oConnection.ConnectImmediate = false;
                // Server, login, password and database all come from AppConfig. Because
                // UseTrustedConnection is false, the SQL login given here is used instead of
                // Windows authentication.
                oConnection.DataSource = AppConfig.pSQLSvrName;
                oConnection.UserID = AppConfig.pSQLUserName;
                oConnection.Password = AppConfig.pSQLUserPassword;
                oConnection.ConnectionTimeout = 60;
                oConnection.Catalog = AppConfig.pSQLDBName ;
                oConnection.UseTrustedConnection = false;
                oConnection.UseDSL = false;
                // Adding the connection copies its settings into the package's collection. The
                // local variable is then set to null so the same variable can be reused for the
                // Access connection.
                goPackage.Connections.Add(oConnection);
                oConnection = null;
                // Destination connection to the Access file through the Jet provider. Its ID of 2
                // is the value Task_Sub1 uses as DestinationConnectionID.
                oConnection = (Connection2)goPackage.Connections.New("Microsoft.Jet.OLEDB.4.0");
                oConnection.Name = "Microsoft Access";
                oConnection.ID = 2;
                oConnection.Reusable = true;
                oConnection.ConnectImmediate = false;
                // Builds the file path as the application's startup folder, then "DB", then the
                // file name from AppConfig. The database file therefore has to sit in a DB folder
                // next to the executable.
                oConnection.DataSource = System.Windows.Forms.Application.StartupPath + "\\DB\\" + AppConfig.pAccessDBName1;
                oConnection.Password = AppConfig.pAccessDBPassword ;
                // The Jet connection logs on as the user Admin, with the database password taken
                // from AppConfig.
                oConnection.UserID ="Admin";
                oConnection.ConnectionTimeout = 60;            
                oConnection.UseTrustedConnection = false;
                oConnection.UseDSL = false;
                goPackage.Connections.Add(oConnection);
                oConnection = null;
                // The single workflow step that runs the data pump task.
                Step2 oStep = (Step2)goPackage.Steps.New();
                oStep.Name = "DTSStep_DTSDataPumpTask_1";
                oStep.Description = "转换数据任务: 未定义";
                oStep.ExecutionStatus = DTSStepExecStatus.DTSStepExecStat_Completed;
                // The step finds the task it runs by name. This string must equal the Name that
                // Task_Sub1 gives the task, or the step has nothing to run.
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
                // With FailPackageOnError off, a failed pump is reported only through this step's
                // ExecutionResult, which tracePackageError checks.
                oStep.FailPackageOnError = false;
                goPackage.Steps.Add((Step)oStep);
                oStep = null;
                // Adds the task and all its column mappings to goPackage, passing on the
                // destination table and the source query.
                Task_Sub1(DstTblName,strsql);
                // Runs the step. Rows move from the strsql result set into DstTblName, column by
                // column, through the seventeen copy transformations.
                goPackage.Execute();
                // Reads the result of each step and shows a message box for each failure. It runs
                // before UnInitialize because it needs the step objects of this run.
                tracePackageError((Package)goPackage);
                // Releases the package's resources. If Execute or the error report throws, this
                // line and the two after it do not run, and goPackageOld still holds the package
                // that was just used.
                goPackage.UnInitialize();
                goPackage = null;
                goPackageOld = new DTS.PackageClass();
        }
        /// <summary>
        /// Goes through the steps of the package. For each step whose ExecutionResult is failure,
        /// it reads that step's error information and shows the step name, the error source and the
        /// description in a modal OK message box. It returns nothing, and a run with no failed step
        /// shows nothing.
        /// </summary>
        public void tracePackageError(Package oPackage)
        {
            int i = 1;
            long lErrCode = 0;
            string strError;
            long lHelpContext = 0;
            string strSource;
            string strHelp;
            string strInterfaceID;
            int iErrCode;
            int iHelpContext;
            object strAllMess;
            int stepCount;
            // The count is read once before the loop; the loop does not add or remove steps.
            stepCount = oPackage.Steps.Count;
            // The loop runs from 1 up to and including the count, which follows the package's
            // Steps.Item(i) indexing. With DoExport's single step, it runs once, with i equal to
            // 1.
            for (i = 1; i <= stepCount; i++)
            {
                // Only a failed step gets a report. Steps that succeeded or did not run are
                // skipped.
                if (oPackage.Steps.Item(i).ExecutionResult == DTSStepExecResult.DTSStepExecResult_Failure)
                {
                    Step oErrStep;
                    oErrStep = oPackage.Steps.Item(i);
                    // Fills the error number, source, description, help file, help context and
                    // interface ID of the step's last error through out parameters. Only the
                    // source and the description go into the message.
                    oErrStep.GetExecutionErrorInfo(out iErrCode, out strSource, out strError, out strHelp, out iHelpContext, out strInterfaceID);
                    lHelpContext = iHelpContext;
                    lErrCode = iErrCode;
                    // Builds the message in three lines: the step name followed by " failed", the
                    // error source, and the error text. For example, with the step built by
                    // DoExport, the first line reads "DTSStep_DTSDataPumpTask_1 failed".
                    strAllMess = oPackage.Steps.Item(i).Name + " failed\r\n" + strSource + "\r\n" + strError;
                    // The box is modal, so each failed step blocks the export call until the user
                    // clicks OK.
                    Interaction.MsgBox(strAllMess, MsgBoxStyle.OkOnly, null);
                }
            }
        }
        /// <summary>
        /// Creates the data pump task that moves rows from connection 1 to connection 2 and gives
        /// it its seventeen column mappings. It then adds the task to goPackage, so DoExport must
        /// have set goPackage first. The transformations are added before the task goes into the
        /// package, so the package gets the task with all its mappings in place.
        /// </summary>
        public void Task_Sub1(string DstTblName,string strsql)
        {
                DataPumpTask2 oTask ;
                Task oCustomTask;
                // The package's Tasks collection creates the generic task. Its CustomTask property
                // is then cast to the data pump interface so that the pump settings can be made.
                oCustomTask = goPackage.Tasks.New("DTSDataPumpTask");
                oTask = (DataPumpTask2)oCustomTask.CustomTask;
                // The step that DoExport built names this task in its TaskName, so this name must
                // stay in sync with it.
                oTask.Name = "DTSTask_DTSDataPumpTask_1";
                oTask.Description = "转换数据任务: 未定义";
                // Connection 1 is the SQL Server connection from DoExport. Because the source is a
                // SQL statement rather than a table, the source columns are whatever strsql
                // returns.
                oTask.SourceConnectionID = 1;                
                // The column names declared in the transformations below must be returned by this
                // query, for example id, name, describe, type and so on up to abolished.
                oTask.SourceSQLStatement=strsql;
                oTask.DestinationConnectionID = 2;
                // DstTblName must name an existing table in the Access file that has the
                // destination columns declared below.
                oTask.DestinationObjectName = DstTblName ;
                // The pump reports its progress after every 1000 rows.
                oTask.ProgressRowCount = 1000;
                // No row errors are allowed: with a limit of 0, the first failed row fails the
                // task. That failure is then reported by tracePackageError.
                oTask.MaximumErrorCount = 0;
                oTask.FetchBufferSize = 1;
                oTask.UseFastLoad = true;
                oTask.InsertCommitSize = 0;
                oTask.ExceptionFileColumnDelimiter = "|";
                oTask.ExceptionFileRowDelimiter = "\r\n";
                oTask.AllowIdentityInserts = false;
                oTask.FirstRow = 0;
                oTask.LastRow = 0;
                oTask.FastLoadOptions = DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
                oTask.ExceptionFileOptions = DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
                oTask.DataPumpOptions = 0 ;
                // Each call below adds one transformation for a single column pair. The calls run
                // in numeric order, so the transformation names DTSTransformation__1 to __17 are
                // added in that order.
                oCustomTask1_Trans_Sub1(oTask);
                oCustomTask1_Trans_Sub2(oTask);
                oCustomTask1_Trans_Sub3(oTask);
                oCustomTask1_Trans_Sub4(oTask);
                oCustomTask1_Trans_Sub5(oTask);
                oCustomTask1_Trans_Sub6(oTask);
                oCustomTask1_Trans_Sub7(oTask);
                oCustomTask1_Trans_Sub8(oTask);
                oCustomTask1_Trans_Sub9(oTask);
                oCustomTask1_Trans_Sub10(oTask);
                oCustomTask1_Trans_Sub11(oTask);
                oCustomTask1_Trans_Sub12(oTask);
                oCustomTask1_Trans_Sub13(oTask);
                oCustomTask1_Trans_Sub14(oTask);
                oCustomTask1_Trans_Sub15(oTask);
                oCustomTask1_Trans_Sub16(oTask);
                oCustomTask1_Trans_Sub17(oTask);
                // Adding the task after all the transformations puts the finished pump into the
                // package. The local references are cleared afterward.
                goPackage.Tasks.Add(oCustomTask);
                oTask = null;
                oCustomTask = null;
        }
        /// <summary>
        /// Adds the first of the seventeen copy transformations, which copies source column id to
        /// destination column id. Sub2 to Sub17 follow the same pattern: they create a copy
        /// transformation, give it one source column and one destination column, and add it to the
        /// task. Only the column names, sizes, type codes, flags and nullability differ between
        /// them.
        /// </summary>
        public void oCustomTask1_Trans_Sub1(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            // The transformation is created from the task's own Transformations collection and
            // only becomes part of the task when it is added at the end of the method.
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__1";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            // The in-memory blob size is 1048576 bytes, which is 1024 × 1024. The same size is
            // used in all seventeen transformations.
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            // The second argument is the ordinal. Each transformation has only one column per
            // side, so position 1 is always its only column.
            oColumn = oTransformation.SourceColumns.New("id", 1);
            oColumn.Name = "id";
            oColumn.Ordinal = 1;
            oColumn.Flags = 24;
            oColumn.Size = 0;
            // The source column is declared with precision 10, scale 0, and does not allow nulls.
            // The destination side below uses a different type code and allows nulls, so the copy
            // must convert the value on the way.
            oColumn.DataType = 131;
            oColumn.Precision = 10;
            oColumn.NumericScale = 0;
            oColumn.Nullable = false;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            // The destination column has the same name as the source column, id, with the same
            // spelling and case.
            oColumn = oTransformation.DestinationColumns.New("id", 1);
            oColumn.Name = "id";
            oColumn.Ordinal = 1;
            oColumn.Flags = 118;
            oColumn.Size = 0;
            oColumn.DataType = 3;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies name to name. The size is 255 on both sides, while the type codes differ (129 in
        /// the source, 130 in the destination). Both sides allow nulls.
        /// </summary>
        public void oCustomTask1_Trans_Sub2(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__2";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("name", 1);
            oColumn.Name = "name";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 255;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("name", 1);
            oColumn.Name = "name";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 255;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies describe to Describe. Both sides have size 0 and allow nulls, and the type codes
        /// differ as in Sub2. Only the case of the destination name differs from the source.
        /// </summary>
        public void oCustomTask1_Trans_Sub3(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__3";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            // The source column is written in lowercase, while the destination column is
            // capitalized. Each name must match its own side exactly as spelled in the query and
            // in the table.
            oColumn = oTransformation.SourceColumns.New("describe", 1);
            oColumn.Name = "describe";
            oColumn.Ordinal = 1;
            oColumn.Flags = 232;
            oColumn.Size = 0;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("Describe", 1);
            oColumn.Name = "Describe";
            oColumn.Ordinal = 1;
            oColumn.Flags = 230;
            oColumn.Size = 0;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies type to Type. The source does not allow nulls and the destination does, and the
        /// type codes differ (3 in the source, 17 in the destination). The destination type must
        /// therefore hold every value the source returns, or the row fails and, because
        /// MaximumErrorCount is 0, the task fails with it.
        /// </summary>
        public void oCustomTask1_Trans_Sub4(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__4";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("type", 1);
            oColumn.Name = "type";
            oColumn.Ordinal = 1;
            oColumn.Flags = 24;
            oColumn.Size = 0;
            oColumn.DataType = 3;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = false;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("Type", 1);
            oColumn.Name = "Type";
            oColumn.Ordinal = 1;
            oColumn.Flags = 118;
            oColumn.Size = 0;
            oColumn.DataType = 17;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies vipcondition to Vipcondition. It has the same size-0, nullable, type 129 to 130
        /// shape as Sub3.
        /// </summary>
        public void oCustomTask1_Trans_Sub5(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__5";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("vipcondition", 1);
            oColumn.Name = "vipcondition";
            oColumn.Ordinal = 1;
            oColumn.Flags = 232;
            oColumn.Size = 0;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("Vipcondition", 1);
            oColumn.Name = "Vipcondition";
            oColumn.Ordinal = 1;
            oColumn.Flags = 230;
            oColumn.Size = 0;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies skucondition to Skucondition. It uses the same settings as Sub3 and Sub5, and
        /// only the column names differ.
        /// </summary>
        public void oCustomTask1_Trans_Sub6(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__6";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("skucondition", 1);
            oColumn.Name = "skucondition";
            oColumn.Ordinal = 1;
            oColumn.Flags = 232;
            oColumn.Size = 0;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("Skucondition", 1);
            oColumn.Name = "Skucondition";
            oColumn.Ordinal = 1;
            oColumn.Flags = 230;
            oColumn.Size = 0;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies exestyle to Exestyle. The source does not allow nulls and uses type code 2, and
        /// the destination allows nulls and uses code 17. Every value the source returns must
        /// therefore fit the destination type, because a failed row fails the task.
        /// </summary>
        public void oCustomTask1_Trans_Sub7(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__7";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("exestyle", 1);
            oColumn.Name = "exestyle";
            oColumn.Ordinal = 1;
            oColumn.Flags = 24;
            oColumn.Size = 0;
            oColumn.DataType = 2;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = false;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("Exestyle", 1);
            oColumn.Name = "Exestyle";
            oColumn.Ordinal = 1;
            oColumn.Flags = 118;
            oColumn.Size = 0;
            oColumn.DataType = 17;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies execontent to Execontent. It has the same size-0 shape as Sub3.
        /// </summary>
        public void oCustomTask1_Trans_Sub8(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__8";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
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
            oColumn = oTransformation.DestinationColumns.New("Execontent", 1);
            oColumn.Name = "Execontent";
            oColumn.Ordinal = 1;
            oColumn.Flags = 230;
            oColumn.Size = 0;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies message to Message. It is sized 255 on both sides, like Sub2.
        /// </summary>
        public void oCustomTask1_Trans_Sub9(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__9";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("message", 1);
            oColumn.Name = "message";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 255;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("Message", 1);
            oColumn.Name = "Message";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 255;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies datebegin to Datebegin. It is sized 20 on both sides, and the type codes differ
        /// (129 to 130), so the date is carried as text of up to 20 characters.
        /// </summary>
        public void oCustomTask1_Trans_Sub10(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__10";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("datebegin", 1);
            oColumn.Name = "datebegin";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("Datebegin", 1);
            oColumn.Name = "Datebegin";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies dateend to Dateend. It uses the same size-20 settings as Sub10.
        /// </summary>
        public void oCustomTask1_Trans_Sub11(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__11";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("dateend", 1);
            oColumn.Name = "dateend";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("Dateend", 1);
            oColumn.Name = "Dateend";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies store to Store. The source does not allow nulls and has size 20, and the
        /// destination allows nulls and has size 20. The source flags are 8, where the other
        /// size-20 columns use 104.
        /// </summary>
        public void oCustomTask1_Trans_Sub12(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__12";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("store", 1);
            oColumn.Name = "store";
            oColumn.Ordinal = 1;
            oColumn.Flags = 8;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = false;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("Store", 1);
            oColumn.Name = "Store";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies novipdiscount to Novipdiscount. It is the one mapping whose source and
        /// destination use the same type code (17). The source does not allow nulls, while the
        /// destination does.
        /// </summary>
        public void oCustomTask1_Trans_Sub13(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__13";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("novipdiscount", 1);
            oColumn.Name = "novipdiscount";
            oColumn.Ordinal = 1;
            oColumn.Flags = 24;
            oColumn.Size = 0;
            oColumn.DataType = 17;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = false;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("Novipdiscount", 1);
            oColumn.Name = "Novipdiscount";
            oColumn.Ordinal = 1;
            oColumn.Flags = 118;
            oColumn.Size = 0;
            oColumn.DataType = 17;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies Creater to Creater. Here the source name is capitalized in the same way as the
        /// destination. It is sized 20 on both sides with the type codes 129 to 130.
        /// </summary>
        public void oCustomTask1_Trans_Sub14(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__14";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("Creater", 1);
            oColumn.Name = "Creater";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("Creater", 1);
            oColumn.Name = "Creater";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies Createtime to Createtime. The source has type code 135 and size 0, and the
        /// destination has code 130 and size 20. The value is therefore converted into text of up
        /// to 20 characters, and a value that does not fit would fail the row and so the task.
        /// </summary>
        public void oCustomTask1_Trans_Sub15(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__15";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("Createtime", 1);
            oColumn.Name = "Createtime";
            oColumn.Ordinal = 1;
            oColumn.Flags = 120;
            oColumn.Size = 0;
            oColumn.DataType = 135;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("Createtime", 1);
            oColumn.Name = "Createtime";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies conditiondes to ConditionDes. It has the same size-0 shape as Sub3, and the
        /// destination name has an inner capital.
        /// </summary>
        public void oCustomTask1_Trans_Sub16(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__16";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
            oColumn = oTransformation.SourceColumns.New("conditiondes", 1);
            oColumn.Name = "conditiondes";
            oColumn.Ordinal = 1;
            oColumn.Flags = 232;
            oColumn.Size = 0;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation.DestinationColumns.New("ConditionDes", 1);
            oColumn.Name = "ConditionDes";
            oColumn.Ordinal = 1;
            oColumn.Flags = 230;
            oColumn.Size = 0;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
        /// <summary>
        /// Copies abolished to abolished. It is the last mapping and the only one whose destination
        /// column does not allow nulls. The source does not allow nulls either, so every row
        /// carries a value into it.
        /// </summary>
        public void oCustomTask1_Trans_Sub17(DTS.DataPumpTask2 oCustomTask1)
        {
            Transformation2 oTransformation ;
            Column oColumn ;
            oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            oTransformation.Name = "DTSTransformation__17";
            oTransformation.TransformFlags = 63;
            oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation.ForceBlobsInMemory = false;
            oTransformation.InMemoryBlobSize = 1048576;
            oTransformation.TransformPhases = 4;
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
            oColumn = oTransformation.DestinationColumns.New("abolished", 1);
            oColumn.Name = "abolished";
            oColumn.Ordinal = 1;
            // The destination flags here are 86, where the other non-nullable-source mappings use
            // 118. This goes with Nullable being false on this side.
            oColumn.Flags = 86;
            oColumn.Size = 0;
            // The destination type code 11 differs from the source code 17, so the copy converts
            // the value between them.
            oColumn.DataType = 11;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = false;
            oTransformation.DestinationColumns.Add(oColumn);
            oColumn = null;
            DTS.Properties oTransformationProps;
            oTransformationProps = oTransformation.TransformServerProperties;
            oTransformationProps = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation);
            oTransformation = null;
        }
    }
}
