/*
 * Exports rows from a SQL Server query into an Access table by assembling a DTS package in code
 * and executing it. DoExport takes the package left by the constructor or by the previous call and
 * configures it. It adds the SQL Server connection (ID 1), the Access connection (ID 2) and one
 * step, then calls Task_Sub1. Task_Sub1 builds the data pump task and has the three
 * oCustomTask1_Trans_Sub methods attach one column copy each. After Execute, tracePackageError
 * reports failed steps before the package is released; Task_Sub1 reads goPackage, so it works only
 * while DoExport has that field set.
 */
namespace DTSInterface
{
	using System;
	using System.Windows.Forms;
	using DTS;
	using App.SystemFramework;
	using Microsoft.VisualBasic;

	/// <summary>
	/// Builds and runs a one-step DTS package that pumps rows chosen by a caller-supplied query
	/// from SQL Server into a table of the local Access database. DoExport drops the used package
	/// when it finishes and leaves a fresh one, so the same instance can export again.
	/// </summary>
	public class TAccPrice
	{
        /// <summary>
        /// Package waiting for the next DoExport; DoExport reads it through the Package2 interface
        /// and replaces it with a new one when the run ends.
        /// </summary>
        public DTS.Package goPackageOld;
        /// <summary>
        /// Same COM object as goPackageOld seen as Package2; it is null before the first DoExport
        /// and after each run, so calling Task_Sub1 outside DoExport throws a
        /// NullReferenceException.
        /// </summary>
        public DTS.Package2 goPackage;

        public TAccPrice()
        {
            // The first package is created here; each DoExport leaves a fresh one for the next.
            this.goPackageOld = new DTS.PackageClass();
        }

        /// <summary>
        /// DstTblName is the Access table that receives the rows and strsql is the query run on SQL
        /// Server; the query result must carry columns named store, style and fprice, because the
        /// transformations built by Task_Sub1 bind to those names.
        /// </summary>
        public void DoExport(string DstTblName, string strsql)
        {
            DTS.Connection2 oConnection;
			DTS.Step2 oStep;



            // The cast changes only the interface: Package2 exposes the extra settings assigned
            // below, and the object stays the one created in the constructor or at the end of the
            // previous call.
            this.goPackage = (DTS.Package2)this.goPackageOld;



            this.goPackage.Name = "TAccPrice";
            this.goPackage.WriteCompletionStatusToNTEventLog = false;
            // With FailOnError false a failing step does not stop the package with an error; the
            // failure stays on the step's ExecutionResult, which tracePackageError reads after
            // Execute returns.
            this.goPackage.FailOnError = false;
            this.goPackage.PackagePriorityClass = DTSPackagePriorityClass.DTSPriorityClass_Normal;
            this.goPackage.MaxConcurrentSteps = 4;
            this.goPackage.LineageOptions = DTSLineageOptions.DTSLineage_None;
            // Package-level transaction settings; the step below sets JoinTransactionIfPresent to
            // false, so the step's work is not enlisted in this transaction.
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



            // IDs 1 and 2 are how the data pump task finds its connections through
            // SourceConnectionID and DestinationConnectionID in Task_Sub1, so they must stay
            // unique and match those values.
            oConnection = (DTS.Connection2)this.goPackage.Connections.New("SQLOLEDB");
            oConnection.Name = "Microsoft OLE DB Provider for SQL Server";
            oConnection.ID = 1;
            oConnection.Reusable = true;
            oConnection.ConnectImmediate = false;
            // Login details come from AppConfig, and UseTrustedConnection is false, so the SQL
            // Server account and password are used instead of the Windows identity.
            oConnection.DataSource = AppConfig.pSQLSvrName;
            oConnection.UserID = AppConfig.pSQLUserName;
            oConnection.Password = AppConfig.pSQLUserPassword;
            // ConnectionTimeout is in seconds.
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
            // The Access file sits in a DB folder under the program's startup folder; a startup
            // path of C:\App and a configured name of Price.mdb give C:\App\DB\Price.mdb.
            oConnection.DataSource = Application.StartupPath + @"\DB\" + AppConfig.pAccessDBName1;
            oConnection.Password = AppConfig.pAccessDBPassword;
            oConnection.UserID = "Admin";
            oConnection.ConnectionTimeout = 60;
            oConnection.UseTrustedConnection = false;
            oConnection.UseDSL = false;

            this.goPackage.Connections.Add(oConnection);
            oConnection = null;



            // The step is the unit the package executes, and it runs the task whose Name equals
            // its TaskName, so this name must match the one Task_Sub1 gives the data pump task.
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
            // FailPackageOnError false keeps a failure of this step from failing the package; the
            // error is still read afterwards by tracePackageError.
            oStep.FailPackageOnError = false;
            this.goPackage.Steps.Add(oStep);
            oStep = null;
            // The task is created after the step is added; the step finds it by name, so this
            // order works as long as both exist before Execute.
            this.Task_Sub1(DstTblName,strsql);



            // Execute runs to completion before returning, and tracePackageError may then show
            // message boxes. Only after that does UnInitialize release the package, and goPackage
            // is cleared so no later code reaches the released package.
            this.goPackage.Execute();
            this.tracePackageError((DTS.Package)this.goPackage);
            this.goPackage.UnInitialize();
            this.goPackage = null;


            // A fresh package replaces the used one, so a second DoExport on this instance starts
            // without the connections, step and task this call added.
            this.goPackageOld = new DTS.PackageClass();
        }

        /// <summary>
        /// Walks every step of the package just run and shows one OK-only message box for each step
        /// whose ExecutionResult is Failure; steps that succeeded show nothing, and with the single
        /// step DoExport builds, at most one box appears.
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

            // checked makes int overflow in the loop counter throw, and also checks the
            // long-to-int conversions below; both values start at 0, so they fit.
            checked
            {
                int stepCount = oPackage.Steps.Count;

                // The Steps collection is 1-based, so the loop runs from 1 to Count inclusive;
                // with no steps it does not run at all.
                for (iStepNr = 1; iStepNr <= stepCount; iStepNr++)
                {
                    if (oPackage.Steps.Item(iStepNr).ExecutionResult == DTS.DTSStepExecResult.DTSStepExecResult_Failure)
                    {
                        DTS.Step oPkgStep = oPackage.Steps.Item(iStepNr);
                        int err = (int)lErrCode;
                        int context = (int)lHelpContext;
                        // The out parameters overwrite err and context, so their starting values
                        // taken from lErrCode and lHelpContext never reach the call.
                        oPkgStep.GetExecutionErrorInfo(out err, out strSource, out strDescription, out strHelpFile, out context, out strInterfaceID);
                        lHelpContext = context;
                        lErrCode = err;
                        // The message puts the step name, the error source and the description on
                        // three lines: a step named DTSStep_DTSDataPumpTask_1 with source S and
                        // description D shows "DTSStep_DTSDataPumpTask_1 failed", then "S", then
                        // "D".
                        MyStr[0] = oPackage.Steps.Item(iStepNr).Name;
                        MyStr[1] = " failed\r\n";
                        MyStr[2] = strSource;
                        MyStr[3] = "\r\n";
                        MyStr[4] = strDescription;
                        // MsgBox is modal, so DoExport does not continue until the user closes
                        // each box.
                        Interaction.MsgBox(string.Concat(MyStr), MsgBoxStyle.OkOnly, null);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the data pump task the step runs, reading strsql from connection 1 and writing
        /// into DstTblName on connection 2, then adds one column copy from each transformation
        /// method before adding the task to goPackage.
        /// </summary>
        public void Task_Sub1(string DstTblName, string strsql)
        {
			
			DTS.DataPumpTask2 oCustomTask1;
			DTS.Task oTask;

            oTask = this.goPackage.Tasks.New("DTSDataPumpTask");
            oCustomTask1 = (DTS.DataPumpTask2)oTask.CustomTask;
            // The step's TaskName refers to this Name.
            oCustomTask1.Name = "DTSTask_DTSDataPumpTask_1";
            oCustomTask1.Description = "转换数据任务: 未定义";
            oCustomTask1.SourceConnectionID = 1;
            oCustomTask1.SourceSQLStatement = strsql;
            oCustomTask1.DestinationConnectionID = 2;
            oCustomTask1.DestinationObjectName = DstTblName;
            oCustomTask1.ProgressRowCount = 1000;
            // MaximumErrorCount 0 allows no failed rows, so the first row error ends the task.
            oCustomTask1.MaximumErrorCount = 0;
            oCustomTask1.FetchBufferSize = 1;
            // Fast load is used with the destination's constraints checked, and InsertCommitSize 0
            // commits all rows as one batch.
            oCustomTask1.UseFastLoad = true;
            oCustomTask1.InsertCommitSize = 0;
            oCustomTask1.ExceptionFileColumnDelimiter = "|";
            oCustomTask1.ExceptionFileRowDelimiter = Constants.vbCrLf;
            oCustomTask1.AllowIdentityInserts = false;
            // FirstRow and LastRow of 0 set no row range, so every row the query returns is
            // copied.
            oCustomTask1.FirstRow = 0;
            oCustomTask1.LastRow = 0;
            oCustomTask1.FastLoadOptions = DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
            oCustomTask1.ExceptionFileOptions = DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
            oCustomTask1.DataPumpOptions = 0;


            // Each call adds a copy transformation for one column, so exactly store, style and
            // fprice are carried; a query column that none of them names is not copied.
            oCustomTask1_Trans_Sub1(oCustomTask1);
            oCustomTask1_Trans_Sub2(oCustomTask1);
            oCustomTask1_Trans_Sub3(oCustomTask1);
            

            // The task joins the package only after all three transformations are attached.
            this.goPackage.Tasks.Add(oTask);
            oCustomTask1 = null;
            oTask = null;
        }

        /// <summary>
        /// Copies the store column unchanged by name; the source and destination descriptions
        /// differ in DataType, Flags and Nullable, so the copy moves values between two declared
        /// types and the Access side accepts nulls while the source declares none.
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
            // 1048576 bytes is 1024 × 1024, one MiB.
            transformation1.InMemoryBlobSize = 1048576;
            transformation1.TransformPhases = 4;
            column1 = transformation1.SourceColumns.New("store", 1);
            column1.Name = "store";
            // Ordinal is the column's position inside this transformation, not in the query
            // result, so each single-column transformation uses 1.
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
        /// Same pattern as oCustomTask1_Trans_Sub1, applied to the style column with the same
        /// sizes, flags and type codes.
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
        /// Copies fprice, declared on the source with precision 16 and scale 4, into a destination
        /// column with a different DataType code and no precision or scale, so values are converted
        /// to the destination type during the copy.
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
