/*
 * Copies rows from a SQL Server query into a table of a local Access database by building a DTS
 * package in code, running it once and showing a message box for each failed step. DoExport
 * configures the package held in the goPackage field and adds a SQL Server connection with ID 1, a
 * Jet connection with ID 2 and one step. It then calls Task_Sub1, which adds the data pump task
 * that reads strsql from connection 1 and writes into DstTblName on connection 2. Task_Sub1
 * attaches sixteen copy transformations, one per column pair, through the oCustomTask1_Trans_Sub
 * methods. After Execute, tracePackageError reports the failed steps, and DoExport then
 * uninitializes the package and swaps in a new PackageClass for the next call.
 */
using System;
using System.Windows.Forms;
using DTS;

namespace DTSInterface
{
    public class TDefStyle
    {
        /// <summary>
        /// Package instance that DoExport configures and runs; it is created with the TDefStyle
        /// object and replaced after every DoExport, so each export starts from a package with no
        /// connections, steps or tasks.
        /// </summary>
        public Package goPackageOld = new PackageClass();
        /// <summary>
        /// Package2 view of goPackageOld, set at the start of DoExport and nulled at its end;
        /// Task_Sub1 reads it, so calling Task_Sub1 outside DoExport dereferences null and throws a
        /// NullReferenceException.
        /// </summary>
        public Package2 goPackage = null;

        /// <summary>
        /// Builds, runs and tears down one export: strsql is the query run against the SQL Server
        /// catalog from AppConfig, and DstTblName names the table in the Access database that
        /// receives the rows. The order matters: connections and the step must be in the package
        /// before Task_Sub1 adds the task that refers to them by ID and name, and Execute must come
        /// before tracePackageError, which reads each step's ExecutionResult.
        /// </summary>
        public void DoExport(string DstTblName, string strsql)
        {
            //Create a package 
            goPackage = (Package2)goPackageOld;
            // Package name fixed for every export made by this class.
            goPackage.Name = "TDefStyle";
            // No completion entry is written to the Windows event log; the only feedback is the
            // message boxes raised by tracePackageError.
            goPackage.WriteCompletionStatusToNTEventLog = false;
            // FailOnError is off here and FailPackageOnError is off on the step, so failed steps
            // are surfaced by the ExecutionResult scan in tracePackageError after Execute.
            goPackage.FailOnError = false;
            goPackage.PackagePriorityClass = DTSPackagePriorityClass.DTSPriorityClass_Normal;
            // The package gets a single step, so no more than one step runs at a time regardless
            // of this limit of 4.
            goPackage.MaxConcurrentSteps = 4;
            goPackage.LineageOptions = DTSLineageOptions.DTSLineage_None;
            // Transaction settings for the package; the step below sets JoinTransactionIfPresent
            // to false.
            goPackage.UseTransaction = true;
            goPackage.TransactionIsolationLevel = DTSIsolationLevel.DTSIsoLevel_ReadCommitted;
            goPackage.AutoCommitTransaction = true;
            goPackage.RepositoryMetadataOptions = DTSRepositoryMetadataOptions.DTSReposMetadata_Default;
            // OLE DB service components are turned on for every connection in this package.
            goPackage.UseOLEDBServiceComponents = true;
            // Package logging to SQL Server is off, and a logging failure is set not to fail the
            // package.
            goPackage.LogToSQLServer = false;
            goPackage.LogServerFlags = DTSSQLServerStorageFlags.DTSSQLStgFlag_Default;
            goPackage.FailPackageOnLogFailure = false;
            goPackage.ExplicitGlobalVariables = false;
            goPackage.PackageType = DTSPackageType.DTSPkgType_Default;

            //Create the package connections
            Connection2 oConn = (Connection2)goPackage.Connections.New("SQLOLEDB");
            // First connection, the data source of the export, using the SQL Server OLE DB
            // provider.
            oConn.Name = "Microsoft OLE DB Provider for SQL Server";
            // ID 1 is the value Task_Sub1 puts in SourceConnectionID; changing it here requires
            // changing it there.
            oConn.ID = 1;
            // Reusable with ConnectImmediate off, so the connection is opened when the task needs
            // it, not when the package starts.
            oConn.Reusable = true;
            oConn.ConnectImmediate = false;
            // Server, login, password and catalog all come from App.SystemFramework.AppConfig, so
            // the source database is the one configured for the application.
            oConn.DataSource = App.SystemFramework.AppConfig.pSQLSvrName;
            oConn.UserID = App.SystemFramework.AppConfig.pSQLUserName;
            oConn.Password = App.SystemFramework.AppConfig.pSQLUserPassword;
            // Connection timeout of 60 for the SQL Server connection, the same value the Access
            // connection uses.
            oConn.ConnectionTimeout = 60;
            oConn.Catalog = App.SystemFramework.AppConfig.pSQLDBName;
            // Trusted connection is off, so the UserID and Password set above are used to log in.
            oConn.UseTrustedConnection = false;
            oConn.UseDSL = false;
            // Registers the configured object in the package; New only creates it, and the
            // connection does not belong to the package until this Add.
            goPackage.Connections.Add((Connection)oConn);
            // The local is cleared so it can be reused for the Access connection without pointing
            // at the one just added.
            oConn = null;

            // Second connection, the destination of the export, using the Jet 4.0 OLE DB provider
            // for an Access file.
            oConn = (Connection2)goPackage.Connections.New("Microsoft.Jet.OLEDB.4.0");
            oConn.Name = "Microsoft Access";
            // ID 2 is the value Task_Sub1 puts in DestinationConnectionID.
            oConn.ID = 2;
            oConn.Reusable = true;
            oConn.ConnectImmediate = false;
             // Database path is the application's startup folder plus a DB subfolder plus the
             // configured file name, e.g. a startup folder Tools and a name data.mdb give
             // Tools\DB\data.mdb; moving the executable moves the target database with it.
             oConn.DataSource = Application.StartupPath + "\\DB\\" + App.SystemFramework.AppConfig.pAccessDBName1;
            // Password comes from AppConfig while the user is the fixed name Admin on the next
            // line.
            oConn.Password = App.SystemFramework.AppConfig.pAccessDBPassword;
            oConn.UserID = "Admin";
            oConn.ConnectionTimeout = 60;
            oConn.UseTrustedConnection = false;
            oConn.UseDSL = false;
            // Added to the package last, so the package holds exactly these two connections when
            // the task is built.
            goPackage.Connections.Add((Connection)oConn);
            oConn = null;

            //Create the package steps
            Step2 oStep = (Step2)goPackage.Steps.New();
            // The step that runs the data pump task; tracePackageError shows this name in its
            // message when the step fails.
            oStep.Name = "DTSStep_DTSDataPumpTask_1";
            // Free-text description; Task_Sub1 gives the task the same text.
            oStep.Description = "转换数据任务: 未定义";
            oStep.ExecutionStatus = DTSStepExecStatus.DTSStepExecStat_Completed;
            // Binds the step to its task by name: this must equal the Name set on the custom task
            // in Task_Sub1, or the step has no task to run.
            oStep.TaskName = "DTSTask_DTSDataPumpTask_1";
            oStep.CommitSuccess = false;
            oStep.RollbackFailure = false;
            // No step script is set in this method; this only names the script language.
            oStep.ScriptLanguage = "VBScript";
            oStep.AddGlobalVariables = true;
            oStep.RelativePriority = DTSStepRelativePriority.DTSStepRelativePriority_Normal;
            oStep.CloseConnection = false;
            // Step runs on a worker thread, not on the package's main thread.
            oStep.ExecuteInMainThread = false;
            oStep.IsPackageDSORowset = false;
            oStep.JoinTransactionIfPresent = false;
            oStep.DisableStep = false;
            // A failure of this step does not fail the whole package; the failure is read back
            // from ExecutionResult instead.
            oStep.FailPackageOnError = false;
            // Added before Task_Sub1 runs; the step refers to its task only by name.
            goPackage.Steps.Add((Step)oStep);
            oStep = null;

            //Create the package tasks
            Task_Sub1(DstTblName, strsql);

            // Runs the single step, which runs the data pump task and moves the rows from the SQL
            // Server query into the Access table.
            goPackage.Execute();
            // Reads back the result of every step and shows a message box for each failure; the
            // user must close each box before DoExport continues.
            tracePackageError((Package)goPackage);

            // Releases the package's runtime resources before the reference is dropped.
            goPackage.UnInitialize();

            // Clearing goPackage means any later direct call to Task_Sub1 without DoExport fails
            // on a null package.
            goPackage = null;
            // A fresh package takes the used one's place, so the next DoExport on the same
            // TDefStyle starts from an empty package.
            goPackageOld = new PackageClass();
        }

        /// <summary>
        /// Walks the steps of oPackage in order and, for each one whose ExecutionResult is Failure,
        /// fetches its error details and shows them in an OK-only message box. A package whose
        /// steps all succeeded, or that has no steps, produces no output.
        /// </summary>
        public void tracePackageError(Package oPackage)
        {
            // lErrCode and lHelpContext are longs only assigned from int values, so the checked
            // casts back to int below never overflow.
            long lErrCode = 0;
            string pDesc;
            long lHelpContext = 0;
            string pSource, pHelpFile;
            int i;
            string[] sErrStr;
            string pIIDError;
            int errCode;
            // Count is read once before the loop, and the loop runs from 1 to Count inclusive
            // because Steps.Item uses 1-based indexes.
            int PackageStepsCount = oPackage.Steps.Count;
            for (i=1; i<=PackageStepsCount; i++) {
                // Only steps that finished with Failure are reported; successful or unexecuted
                // steps are skipped.
                if (oPackage.Steps.Item(i).ExecutionResult == DTSStepExecResult.DTSStepExecResult_Failure) {
                    Step oStep = oPackage.Steps.Item(i);
                    // These assignments only seed the variables; GetExecutionErrorInfo overwrites
                    // both through its out parameters.
                    errCode = checked((int)lErrCode);
                    int helpContext = checked((int)lHelpContext);
                    // Fills the error code, source, description, help file, help context and
                    // interface ID of the failed step; only the source and description reach the
                    // user.
                    oStep.GetExecutionErrorInfo(out errCode, out pSource, out pDesc, out pHelpFile, out helpContext, out pIIDError);
                    lHelpContext = helpContext;
                    lErrCode = errCode;
                    // Message parts in order: step name, a fixed failed text, source, line break,
                    // description. For the step DoExport adds, with source S and description D,
                    // the text is DTSStep_DTSDataPumpTask_1 failed, then S and D each on its own
                    // line.
                    sErrStr = new string[] { oPackage.Steps.Item(i).Name, " failed\r\n", pSource, "\r\n", pDesc };
                    // Visual Basic MsgBox with an OK button and no caption argument; it blocks
                    // until the user closes it, once per failed step.
                    Microsoft.VisualBasic.Interaction.MsgBox(string.Concat(sErrStr), Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
                }
            }
        }

        /// <summary>
        /// Creates the data pump task on goPackage, wires it to connection 1 as source and
        /// connection 2 as destination, attaches the sixteen column transformations in order and
        /// adds the task to the package. It needs goPackage set and must run after the connections
        /// exist, so DoExport is its only working caller.
        /// </summary>
        public void Task_Sub1(string DstTblName, string strsql)
        {
            //Create the task object
            Task oTask = goPackage.Tasks.New("DTSDataPumpTask");
            //Define the custom task
            DataPumpTask2 oCustomTask1 = (DataPumpTask2)oTask.CustomTask;
            // Must equal the TaskName set on the step in DoExport; the step finds its task through
            // this name.
            oCustomTask1.Name = "DTSTask_DTSDataPumpTask_1";
            oCustomTask1.Description = "转换数据任务: 未定义";
            // Source is the SQL Server connection created with ID 1 in DoExport.
            oCustomTask1.SourceConnectionID = 1;
            // The caller's query supplies the source rows; the transformations below expect it to
            // return the sixteen source columns they name, from Style to DPrice.
            oCustomTask1.SourceSQLStatement = strsql;
            // Destination is the Access connection created with ID 2 in DoExport.
            oCustomTask1.DestinationConnectionID = 2;
            // Rows are written into the table the caller names, which must have the destination
            // columns named in the transformations, from style to price.
            oCustomTask1.DestinationObjectName = DstTblName;
            // Progress is reported every 1000 rows.
            oCustomTask1.ProgressRowCount = 1000;
            // MaximumErrorCount of 0 is the error limit for the pump.
            oCustomTask1.MaximumErrorCount = 0;
            oCustomTask1.FetchBufferSize = 1;
            // Fast load is on with check constraints as its option; the InsertCommitSize of 0 is
            // set next to it.
            oCustomTask1.UseFastLoad = true;
            oCustomTask1.InsertCommitSize = 0;
            // Exception file rows use a pipe between columns and CRLF between rows.
            oCustomTask1.ExceptionFileColumnDelimiter = "|";
            oCustomTask1.ExceptionFileRowDelimiter = "\r\n";
            oCustomTask1.AllowIdentityInserts = false;
            // FirstRow and LastRow are strings here, both set to 0.
            oCustomTask1.FirstRow = "0";
            oCustomTask1.LastRow = "0";
            oCustomTask1.FastLoadOptions = DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
            oCustomTask1.ExceptionFileOptions = DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
            // No extra pump options are set.
            oCustomTask1.DataPumpOptions = 0;

            //transform[1]: Transformation the 1 column in pump
            oCustomTask1_Trans_Sub1(oCustomTask1);

            //transform[2]: Transformation the 2 column in pump
            oCustomTask1_Trans_Sub2(oCustomTask1);

            //transform[3]: Transformation the 3 column in pump
            oCustomTask1_Trans_Sub3(oCustomTask1);

            //transform[4]: Transformation the 4 column in pump
            oCustomTask1_Trans_Sub4(oCustomTask1);

            //transform[5]: Transformation the 5 column in pump
            oCustomTask1_Trans_Sub5(oCustomTask1);

            //transform[6]: Transformation the 6 column in pump
            oCustomTask1_Trans_Sub6(oCustomTask1);

            //transform[7]: Transformation the 7 column in pump
            oCustomTask1_Trans_Sub7(oCustomTask1);

            //transform[8]: Transformation the 8 column in pump
            oCustomTask1_Trans_Sub8(oCustomTask1);

            //transform[9]: Transformation the 9 column in pump
            oCustomTask1_Trans_Sub9(oCustomTask1);

            //transform[10]: Transformation the 10 column in pump
            oCustomTask1_Trans_Sub10(oCustomTask1);

            //transform[11]: Transformation the 11 column in pump
            oCustomTask1_Trans_Sub11(oCustomTask1);

            //transform[12]: Transformation the 12 column in pump
            oCustomTask1_Trans_Sub12(oCustomTask1);

            //transform[13]: Transformation the 13 column in pump
            oCustomTask1_Trans_Sub13(oCustomTask1);

            //transform[14]: Transformation the 14 column in pump
            oCustomTask1_Trans_Sub14(oCustomTask1);

            //transform[15]: Transformation the 15 column in pump
            oCustomTask1_Trans_Sub15(oCustomTask1);

            //transform[16]: Transformation the 16 column in pump
            oCustomTask1_Trans_Sub16(oCustomTask1);

            // The task joins the package only after all sixteen transformations are on it, so the
            // package never holds a task with a partial column list.
            goPackage.Tasks.Add(oTask);
            oCustomTask1 = null;
            oTask = null;
        }

        //transform[1]: Transformation the 1 column in pump
        public void oCustomTask1_Trans_Sub1(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //first local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Transformation names run from DTSTransformation__1 to DTSTransformation__16, one per
            // Trans_Sub method, so each one in the task has its own name.
            oTransformation1.Name = "DTSTransformation__1";
            // TransformFlags 63, TransformPhases 4 and the 1048576-byte (1024 × 1024) in-memory
            // blob size are the same in all sixteen transformations.
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            // The source column Style differs from the other source columns: its Flags value is
            // 32776 and it is not nullable, while most others use 104 and allow nulls.
            oColumn = oTransformation1.SourceColumns.New("Style", 1);
            oColumn.Name = "Style";
            oColumn.Ordinal = 1;
            oColumn.Flags = 32776;
            // Source and destination both have size 20; the DataType codes differ, 129 for the
            // source and 130 for the destination.
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = false;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            // The destination name is lowercase style while the source is Style; each side is
            // named as it appears in its own database.
            oColumn = oTransformation1.DestinationColumns.New("style", 1);
            oColumn.Name = "style";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            // The destination accepts nulls even though the source column does not supply them.
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            // The server-side property collection is fetched but nothing is set on it before it is
            // released.
            oProp = null;
            // Adding to the task's Transformations is what makes the column pair part of the pump;
            // New alone only builds the object.
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[2]: Transformation the 2 column in pump
        public void oCustomTask1_Trans_Sub2(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //second local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Second pair: source unit to destination unit, both size 20, with the same name on
            // each side.
            oTransformation1.Name = "DTSTransformation__2";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            // Nullable source column with Flags 104, the pattern shared by the attribute columns
            // that follow.
            oColumn = oTransformation1.SourceColumns.New("unit", 1);
            oColumn.Name = "unit";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation1.DestinationColumns.New("unit", 1);
            oColumn.Name = "unit";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            // Added after the Style pair, keeping the transformation order equal to the order of
            // the Trans_Sub calls in Task_Sub1.
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[3]: Transformation the 3 column in pump
        public void oCustomTask1_Trans_Sub3(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //third local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Third pair: remark to remark, the longest text pair after style_name, at size 255 on
            // both sides.
            oTransformation1.Name = "DTSTransformation__3";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            oColumn = oTransformation1.SourceColumns.New("remark", 1);
            oColumn.Name = "remark";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            // Size 255 on the source is matched by 255 on the destination, so values fit without
            // shortening.
            oColumn.Size = 255;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation1.DestinationColumns.New("remark", 1);
            oColumn.Name = "remark";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 255;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[4]: Transformation the 4 column in pump
        public void oCustomTask1_Trans_Sub4(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //fourth local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Fourth pair: Attrib20 maps to attrib20, the source name capitalised and the
            // destination lowercase.
            oTransformation1.Name = "DTSTransformation__4";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            // Attrib20 comes before Attrib1 in the call order, so transformation 4 handles
            // attribute 20 and transformations 5 to 14 handle attributes 1 to 10.
            oColumn = oTransformation1.SourceColumns.New("Attrib20", 1);
            oColumn.Name = "Attrib20";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation1.DestinationColumns.New("attrib20", 1);
            oColumn.Name = "attrib20";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[5]: Transformation the 5 column in pump
        public void oCustomTask1_Trans_Sub5(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //fifth local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Fifth pair: Attrib1 to attrib1, size 20 on both sides.
            oTransformation1.Name = "DTSTransformation__5";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            // Same source settings as the other attribute columns: Flags 104, DataType 129,
            // nullable.
            oColumn = oTransformation1.SourceColumns.New("Attrib1", 1);
            oColumn.Name = "Attrib1";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation1.DestinationColumns.New("attrib1", 1);
            oColumn.Name = "attrib1";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[6]: Transformation the 6 column in pump
        public void oCustomTask1_Trans_Sub6(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //sixth local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Sixth pair: Attrib2 to attrib2.
            oTransformation1.Name = "DTSTransformation__6";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            oColumn = oTransformation1.SourceColumns.New("Attrib2", 1);
            oColumn.Name = "Attrib2";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            // Destination attrib2 uses Flags 102 and DataType 130 like every text destination in
            // this task.
            oColumn = oTransformation1.DestinationColumns.New("attrib2", 1);
            oColumn.Name = "attrib2";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[7]: Transformation the 7 column in pump
        public void oCustomTask1_Trans_Sub7(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //seventh local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Seventh pair: Attrib3 to attrib3.
            oTransformation1.Name = "DTSTransformation__7";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            oColumn = oTransformation1.SourceColumns.New("Attrib3", 1);
            oColumn.Name = "Attrib3";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation1.DestinationColumns.New("attrib3", 1);
            oColumn.Name = "attrib3";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[8]: Transformation the 8 column in pump
        public void oCustomTask1_Trans_Sub8(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //eighth local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Eighth pair: Attrib4 to attrib4.
            oTransformation1.Name = "DTSTransformation__8";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            oColumn = oTransformation1.SourceColumns.New("Attrib4", 1);
            oColumn.Name = "Attrib4";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation1.DestinationColumns.New("attrib4", 1);
            oColumn.Name = "attrib4";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[9]: Transformation the 9 column in pump
        public void oCustomTask1_Trans_Sub9(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //ninth local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Ninth pair: Attrib5 to attrib5.
            oTransformation1.Name = "DTSTransformation__9";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            oColumn = oTransformation1.SourceColumns.New("Attrib5", 1);
            oColumn.Name = "Attrib5";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation1.DestinationColumns.New("attrib5", 1);
            oColumn.Name = "attrib5";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[10]: Transformation the 10 column in pump
        public void oCustomTask1_Trans_Sub10(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //tenth local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Tenth pair: Attrib6 to attrib6.
            oTransformation1.Name = "DTSTransformation__10";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            oColumn = oTransformation1.SourceColumns.New("Attrib6", 1);
            oColumn.Name = "Attrib6";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation1.DestinationColumns.New("attrib6", 1);
            oColumn.Name = "attrib6";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[11]: Transformation the 11 column in pump
        public void oCustomTask1_Trans_Sub11(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //11th local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Eleventh pair: Attrib7 to attrib7.
            oTransformation1.Name = "DTSTransformation__11";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            oColumn = oTransformation1.SourceColumns.New("Attrib7", 1);
            oColumn.Name = "Attrib7";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation1.DestinationColumns.New("attrib7", 1);
            oColumn.Name = "attrib7";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[12]: Transformation the 12 column in pump
        public void oCustomTask1_Trans_Sub12(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //12th local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Twelfth pair: Attrib8 to attrib8.
            oTransformation1.Name = "DTSTransformation__12";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            oColumn = oTransformation1.SourceColumns.New("Attrib8", 1);
            oColumn.Name = "Attrib8";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation1.DestinationColumns.New("attrib8", 1);
            oColumn.Name = "attrib8";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[13]: Transformation the 13 column in pump
        public void oCustomTask1_Trans_Sub13(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //13th local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Thirteenth pair: Attrib9 to attrib9.
            oTransformation1.Name = "DTSTransformation__13";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            oColumn = oTransformation1.SourceColumns.New("Attrib9", 1);
            oColumn.Name = "Attrib9";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation1.DestinationColumns.New("attrib9", 1);
            oColumn.Name = "attrib9";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[14]: Transformation the 14 column in pump
        public void oCustomTask1_Trans_Sub14(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //14th local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Fourteenth pair: Attrib10 to attrib10, the last attribute column.
            oTransformation1.Name = "DTSTransformation__14";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            oColumn = oTransformation1.SourceColumns.New("Attrib10", 1);
            oColumn.Name = "Attrib10";
            oColumn.Ordinal = 1;
            oColumn.Flags = 104;
            oColumn.Size = 20;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation1.DestinationColumns.New("attrib10", 1);
            oColumn.Name = "attrib10";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            oColumn.Size = 20;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[15]: Transformation the 15 column in pump
        public void oCustomTask1_Trans_Sub15(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //15th local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Fifteenth pair: the only one where the names differ beyond case, StyleName on the
            // source and style_name on the destination.
            oTransformation1.Name = "DTSTransformation__15";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            // Source StyleName is not nullable and uses Flags 8, unlike the Flags 104 of the
            // nullable text columns.
            oColumn = oTransformation1.SourceColumns.New("StyleName", 1);
            oColumn.Name = "StyleName";
            oColumn.Ordinal = 1;
            oColumn.Flags = 8;
            oColumn.Size = 255;
            oColumn.DataType = 129;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = false;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            oColumn = oTransformation1.DestinationColumns.New("style_name", 1);
            oColumn.Name = "style_name";
            oColumn.Ordinal = 1;
            oColumn.Flags = 102;
            // Destination width 255 matches the source, and the destination allows nulls.
            oColumn.Size = 255;
            oColumn.DataType = 130;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }

        //transform[16]: Transformation the 16 column in pump
        public void oCustomTask1_Trans_Sub16(DataPumpTask2 oCustomTask1)
        {
            //first object in transform
            Column oColumn;

            //16th local transform
            Transformation2 oTransformation1 = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
            // Sixteenth and last pair: the only numeric one, mapping DPrice to price.
            oTransformation1.Name = "DTSTransformation__16";
            oTransformation1.TransformFlags = 63;
            oTransformation1.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            oTransformation1.ForceBlobsInMemory = false;
            oTransformation1.InMemoryBlobSize = 1048576;
            oTransformation1.TransformPhases = 4;
            // Source DPrice has size 0 because its width comes from precision and scale: 16 digits
            // with 4 after the point, so values such as 123456789012.3456 fit.
            oColumn = oTransformation1.SourceColumns.New("DPrice", 1);
            oColumn.Name = "DPrice";
            oColumn.Ordinal = 1;
            oColumn.Flags = 120;
            oColumn.Size = 0;
            oColumn.DataType = 131;
            oColumn.Precision = 16;
            oColumn.NumericScale = 4;
            oColumn.Nullable = true;
            oTransformation1.SourceColumns.Add(oColumn);
            oColumn = null;
            // The destination name price differs from the source name DPrice.
            oColumn = oTransformation1.DestinationColumns.New("price", 1);
            oColumn.Name = "price";
            oColumn.Ordinal = 1;
            oColumn.Flags = 118;
            oColumn.Size = 0;
            // Destination DataType is 6, not the source's 131, with precision and scale left at 0.
            oColumn.DataType = 6;
            oColumn.Precision = 0;
            oColumn.NumericScale = 0;
            oColumn.Nullable = true;
            oTransformation1.DestinationColumns.Add(oColumn);
            oColumn = null;

            //Set server-side properties for oTransformation1
            Properties oProp = oTransformation1.TransformServerProperties;
            oProp = null;
            // The last transformation added; Task_Sub1 adds the finished task to the package right
            // after this method returns.
            oCustomTask1.Transformations.Add((Transformation)oTransformation1);
            oTransformation1 = null;
        }
    }
}
