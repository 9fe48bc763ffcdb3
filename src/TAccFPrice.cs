/*
 * Builds and runs a DTS package that copies the rows returned by a caller-supplied SQL query from
 * a SQL Server database into a table in an Access database. DoExport configures the package, adds
 * a SQL Server connection (ID 1) and a Jet connection (ID 2), adds one step, and calls Task_Sub1
 * to add the data pump task that joins them. Task_Sub1 hands that task to seven transformation
 * builders, each of which maps one source column to one destination column. After Execute,
 * tracePackageError reports each failed step in a message box, and the package is released and
 * replaced for the next call.
 */
using App.SystemFramework;
using DTS;
using Microsoft.VisualBasic;
using System;
using System.Windows.Forms;

namespace DTSInterface
{
    /// <summary>
    /// Holds the package being built in public fields, so DoExport and Task_Sub1 share state
    /// through goPackage instead of through parameters.
    /// </summary>
    public class TAccFPrice
    {
        /// <summary>
        /// Typed as the base Package interface and later cast to Package2 in DoExport to reach its
        /// extra properties; it is replaced with a new PackageClass after every run.
        /// </summary>
        public Package goPackageOld;
        /// <summary>
        /// Non-null only while DoExport is running; Task_Sub1 and the oCustomTask1_Trans_Sub
        /// methods rely on it being set, so calling Task_Sub1 on its own finds it null.
        /// </summary>
        public Package2 goPackage;

        /// <summary>
        /// Creates the first package so that the first DoExport call has an object to cast.
        /// </summary>
        public TAccFPrice()
        {
            goPackageOld = new PackageClass();
        }

        /// <summary>
        /// Runs one export: DstTblName is the Access destination table and strsql is the SQL Server
        /// query whose result columns must include Store, Style and Price1 to Price5.
        /// </summary>
        public void DoExport(string DstTblName, string strsql)
        {
            // The constructor creates the first package, and each run leaves a fresh one in
            // goPackageOld for the next call.
            goPackage = (Package2)goPackageOld;


            // The package name is fixed, so every export reuses it whatever table is targeted.
            goPackage.Name = "TAccFPrice";
            goPackage.WriteCompletionStatusToNTEventLog = false;
            // With FailOnError off, a failing step does not stop the package, and its errors are
            // read back from each step in tracePackageError after Execute returns.
            goPackage.FailOnError = false;
            goPackage.PackagePriorityClass = DTSPackagePriorityClass.DTSPriorityClass_Normal;
            // Allows up to four steps at once, although only one step is ever added here.
            goPackage.MaxConcurrentSteps = 4;
            goPackage.LineageOptions = DTSLineageOptions.DTSLineage_None;
            // The package opens a read-committed transaction that commits automatically; the step
            // below sets JoinTransactionIfPresent to false, so it does not enlist in it.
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


            {
                // Source connection; its ID of 1 is what the data pump task names as
                // SourceConnectionID, so the two values must stay equal.
                var oConnection = (Connection2)goPackage.Connections.New("SQLOLEDB");

                oConnection.Name = "Microsoft OLE DB Provider for SQL Server";
                oConnection.ID = 1;
                oConnection.Reusable = true;
                oConnection.ConnectImmediate = false;
                // Server, database and login all come from AppConfig, and because
                // UseTrustedConnection is false these SQL credentials are the ones used.
                oConnection.DataSource = AppConfig.pSQLSvrName;
                oConnection.UserID = AppConfig.pSQLUserName;
                oConnection.Password = AppConfig.pSQLUserPassword;
                oConnection.ConnectionTimeout = 60;
                oConnection.Catalog = AppConfig.pSQLDBName;
                oConnection.UseTrustedConnection = false;
                oConnection.UseDSL = false;

                goPackage.Connections.Add(oConnection);

            }

            {
                // Destination connection through the Jet provider; its ID of 2 is the
                // DestinationConnectionID set in Task_Sub1.
                var oConnection = (Connection2)goPackage.Connections.New("Microsoft.Jet.OLEDB.4.0");

                oConnection.Name = "Microsoft Access";
                oConnection.ID = 2;
                oConnection.Reusable = true;
                oConnection.ConnectImmediate = false;


                // The database file is expected in a DB folder under the program's startup folder:
                // a startup path of X and a name of y.mdb gives X\DB\y.mdb.
                oConnection.DataSource = Application.StartupPath + @"\DB\" + AppConfig.pAccessDBName1;
                oConnection.Password = AppConfig.pAccessDBPassword;
                // Jet logs on as the Admin user with the database password taken from AppConfig.
                oConnection.UserID = "Admin";
                oConnection.ConnectionTimeout = 60;

                oConnection.UseTrustedConnection = false;
                oConnection.UseDSL = false;

                goPackage.Connections.Add(oConnection);

            }

            {
                // The single step of the package; it runs the data pump task by looking it up by
                // name.
                var oStep = (Step2)goPackage.Steps.New();

                oStep.Name = "DTSStep_DTSDataPumpTask_1";
                oStep.Description = "转换数据任务: 未定义";
                oStep.ExecutionStatus = DTSStepExecStatus.DTSStepExecStat_Completed;
                // Must equal the Name given to the data pump task in Task_Sub1, or the step has no
                // task to run.
                oStep.TaskName = "DTSTask_DTSDataPumpTask_1";
                oStep.CommitSuccess = false;
                oStep.RollbackFailure = false;
                oStep.ScriptLanguage = "VBScript";
                oStep.AddGlobalVariables = true;
                oStep.RelativePriority = DTSStepRelativePriority.DTSStepRelativePriority_Normal;
                oStep.CloseConnection = false;
                oStep.ExecuteInMainThread = false;
                oStep.IsPackageDSORowset = false;
                // Keeps the data pump out of the package transaction enabled above.
                oStep.JoinTransactionIfPresent = false;
                oStep.DisableStep = false;
                // A failure of this step does not fail the package, which matches FailOnError
                // being false on the package.
                oStep.FailPackageOnError = false;

                goPackage.Steps.Add(oStep);

            }

            // Adds the task that links connection 1 to connection 2 and carries the query and the
            // table name.
            Task_Sub1(DstTblName, strsql);

            // Connections are opened here rather than when they were created, because
            // ConnectImmediate is false on both.
            goPackage.Execute();

            // Reporting is done only after Execute, by walking the steps and reading each one's
            // result.
            tracePackageError((Package)goPackage);

            // Releases the package's connections and objects before the references are dropped.
            goPackage.UnInitialize();

            goPackage = null;

            // Leaves a new, empty package for the next call, so steps, connections and tasks never
            // build up across calls.
            goPackageOld = new PackageClass();
        }

        /// <summary>
        /// Shows one message box per step whose result is Failure, with the step name, the error
        /// source and the description; steps that succeeded show nothing.
        /// </summary>
        public void tracePackageError(Package oPackage)
        {
            long ErrCode = 0;
            string Source;
            long ErrHelpID = 0;
            string ErrHelpFile;
            string ErrInterfaceID;
            string Description;
            int i, limit;
            // The step count is read once before the loop, and the collection is indexed from 1 up
            // to and including that count, so a package with one step checks only index 1.
            limit = oPackage.Steps.Count;
            for (i = 1; i <= limit; i++)
            {
                if (oPackage.Steps.Item(i).ExecutionResult == DTSStepExecResult.DTSStepExecResult_Failure)
                {
                    {
                        var oStep = oPackage.Steps.Item(i);
                        // GetExecutionErrorInfo returns int out parameters, so the values pass
                        // through int locals and are copied back into the long variables
                        // afterwards.
                        int argErrCode = (int)ErrCode;
                        int argHelpID = (int)ErrHelpID;
                        // Source and Description are assigned only by this call, which is why the
                        // message below can use them only inside the failure branch.
                        oStep.GetExecutionErrorInfo(out argErrCode, out Source, out Description, out ErrHelpFile, out argHelpID, out ErrInterfaceID);
                        ErrHelpID = argHelpID;
                        ErrCode = argErrCode;
                    }
                    // MsgBox is modal, so a run with several failed steps shows them one after
                    // another and waits for each to be closed.
                    Interaction.MsgBox(oPackage.Steps.Item(i).Name + " failed" + "\r\n" + Source + "\r\n" + Description);
                }
            }
        }

        /// <summary>
        /// Builds the data pump task from the two arguments and adds it to goPackage, which must
        /// already be set by DoExport.
        /// </summary>
        public void Task_Sub1(string DstTblName, string strsql)
        {
            {
                var oTask = goPackage.Tasks.New("DTSDataPumpTask");

                // The generic task object wraps the real data pump, which is reached through
                // CustomTask and cast to DataPumpTask2 to set its properties.
                var CustomTask1 = (DataPumpTask2)oTask.CustomTask;
                CustomTask1.Name = "DTSTask_DTSDataPumpTask_1";
                CustomTask1.Description = "转换数据任务: 未定义";
                CustomTask1.SourceConnectionID = 1;
                // The query runs against connection 1; its column names must match the source
                // column names used in the transformation builders.
                CustomTask1.SourceSQLStatement = strsql;
                CustomTask1.DestinationConnectionID = 2;
                // The rows go into this table over connection 2; its columns must match the
                // lowercase destination column names used below.
                CustomTask1.DestinationObjectName = DstTblName;
                CustomTask1.ProgressRowCount = 1000;
                // A maximum error count of 0 lets no row errors through, so the first bad row
                // stops the pump.
                CustomTask1.MaximumErrorCount = 0;
                CustomTask1.FetchBufferSize = 1;
                // Fast load is used with constraint checking turned on through FastLoadOptions.
                CustomTask1.UseFastLoad = true;
                // An InsertCommitSize of 0 does not split the insert into separate batch commits.
                CustomTask1.InsertCommitSize = 0;
                CustomTask1.ExceptionFileColumnDelimiter = "|";
                CustomTask1.ExceptionFileRowDelimiter = "\r\n";
                CustomTask1.AllowIdentityInserts = false;
                // FirstRow and LastRow both at 0 apply no row range, so every row the query
                // returns is copied.
                CustomTask1.FirstRow = 0;
                CustomTask1.LastRow = 0;
                CustomTask1.FastLoadOptions = DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
                CustomTask1.ExceptionFileOptions = DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
                CustomTask1.DataPumpOptions = 0;


                // Each call adds one single-column copy to the task, and together the seven calls
                // map Store, Style and Price1 to Price5 in that order.
                oCustomTask1_Trans_Sub1(CustomTask1);

                oCustomTask1_Trans_Sub2(CustomTask1);

                oCustomTask1_Trans_Sub3(CustomTask1);

                oCustomTask1_Trans_Sub4(CustomTask1);

                oCustomTask1_Trans_Sub5(CustomTask1);

                oCustomTask1_Trans_Sub6(CustomTask1);

                oCustomTask1_Trans_Sub7(CustomTask1);
                // The task is added to the package only after all of its transformations are in
                // place.
                goPackage.Tasks.Add(oTask);


            }
        }

        /// <summary>
        /// Maps the source column Store to the destination column store.
        /// </summary>
        public void oCustomTask1_Trans_Sub1(DataPumpTask2 oCustomTask1)
        {

            {
                // A copy transformation moves the value unchanged, apart from whatever conversion
                // the declared column types call for.
                var oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
                oTransformation.Name = "DTSTransformation__1";
                oTransformation.TransformFlags = 63;
                oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
                oTransformation.ForceBlobsInMemory = false;
                // 1048576 is 1024 × 1024, so in-memory blobs are capped at one mebibyte.
                oTransformation.InMemoryBlobSize = 1048576;
                oTransformation.TransformPhases = 4;


                {
                    // Each transformation holds a single column, so its ordinal is always 1; the
                    // name must match a column of the query in strsql.
                    var oColumn = oTransformation.SourceColumns.New("Store", 1);

                    oColumn.Name = "Store";
                    oColumn.Ordinal = 1;
                    oColumn.Flags = 8;
                    oColumn.Size = 20;
                    oColumn.DataType = 129;
                    oColumn.Precision = 0;
                    oColumn.NumericScale = 0;
                    // The source column is declared non-nullable while its destination column
                    // allows nulls.
                    oColumn.Nullable = false;

                    oTransformation.SourceColumns.Add(oColumn);

                }


                {
                    // Destination columns use lowercase names; the column type and flags differ
                    // from the source side.
                    var oColumn = oTransformation.DestinationColumns.New("store", 1);

                    oColumn.Name = "store";
                    oColumn.Ordinal = 1;
                    oColumn.Flags = 102;
                    oColumn.Size = 20;
                    oColumn.DataType = 130;
                    oColumn.Precision = 0;
                    oColumn.NumericScale = 0;
                    oColumn.Nullable = true;
                    oTransformation.DestinationColumns.Add(oColumn);

                }


                {
                    var oTransProps = oTransformation.TransformServerProperties;

                }
                // A transformation has no effect until it is added to the task's Transformations
                // collection.
                oCustomTask1.Transformations.Add(oTransformation);

            }
        }

        /// <summary>
        /// Maps Style to style with the same shape as the Store mapping: non-nullable source of
        /// size 20, nullable destination of size 20.
        /// </summary>
        public void oCustomTask1_Trans_Sub2(DataPumpTask2 oCustomTask1)
        {

            {
                var oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
                oTransformation.Name = "DTSTransformation__2";
                oTransformation.TransformFlags = 63;
                oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
                oTransformation.ForceBlobsInMemory = false;
                oTransformation.InMemoryBlobSize = 1048576;
                oTransformation.TransformPhases = 4;


                {
                    var oColumn = oTransformation.SourceColumns.New("Style", 1);

                    oColumn.Name = "Style";
                    oColumn.Ordinal = 1;
                    oColumn.Flags = 8;
                    oColumn.Size = 20;
                    oColumn.DataType = 129;
                    oColumn.Precision = 0;
                    oColumn.NumericScale = 0;
                    oColumn.Nullable = false;

                    oTransformation.SourceColumns.Add(oColumn);

                }


                {
                    var oColumn = oTransformation.DestinationColumns.New("style", 1);

                    oColumn.Name = "style";
                    oColumn.Ordinal = 1;
                    oColumn.Flags = 102;
                    oColumn.Size = 20;
                    oColumn.DataType = 130;
                    oColumn.Precision = 0;
                    oColumn.NumericScale = 0;
                    oColumn.Nullable = true;
                    oTransformation.DestinationColumns.Add(oColumn);

                }


                {
                    var oTransProps = oTransformation.TransformServerProperties;

                }
                oCustomTask1.Transformations.Add(oTransformation);

            }
        }

        /// <summary>
        /// Maps Price1 to price1; the price builders differ from the text ones in their type codes,
        /// sizes and precision.
        /// </summary>
        public void oCustomTask1_Trans_Sub3(DataPumpTask2 oCustomTask1)
        {

            {
                var oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
                oTransformation.Name = "DTSTransformation__3";
                oTransformation.TransformFlags = 63;
                oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
                oTransformation.ForceBlobsInMemory = false;
                oTransformation.InMemoryBlobSize = 1048576;
                oTransformation.TransformPhases = 4;


                {
                    // Price source columns are nullable, with precision 16 and scale 4 and no
                    // fixed size.
                    var oColumn = oTransformation.SourceColumns.New("Price1", 1);

                    oColumn.Name = "Price1";
                    oColumn.Ordinal = 1;
                    oColumn.Flags = 120;
                    oColumn.Size = 0;
                    oColumn.DataType = 131;
                    oColumn.Precision = 16;
                    oColumn.NumericScale = 4;
                    oColumn.Nullable = true;

                    oTransformation.SourceColumns.Add(oColumn);

                }


                {
                    // The price destination declares no precision or scale, and a different type
                    // code from the source.
                    var oColumn = oTransformation.DestinationColumns.New("price1", 1);

                    oColumn.Name = "price1";
                    oColumn.Ordinal = 1;
                    oColumn.Flags = 118;
                    oColumn.Size = 0;
                    oColumn.DataType = 6;
                    oColumn.Precision = 0;
                    oColumn.NumericScale = 0;
                    oColumn.Nullable = true;
                    oTransformation.DestinationColumns.Add(oColumn);

                }


                {
                    var oTransProps = oTransformation.TransformServerProperties;

                }
                oCustomTask1.Transformations.Add(oTransformation);

            }
        }

        /// <summary>
        /// Maps Price2 to price2 with the same column settings as Price1.
        /// </summary>
        public void oCustomTask1_Trans_Sub4(DataPumpTask2 oCustomTask1)
        {

            {
                var oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
                oTransformation.Name = "DTSTransformation__4";
                oTransformation.TransformFlags = 63;
                oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
                oTransformation.ForceBlobsInMemory = false;
                oTransformation.InMemoryBlobSize = 1048576;
                oTransformation.TransformPhases = 4;


                {
                    var oColumn = oTransformation.SourceColumns.New("Price2", 1);

                    oColumn.Name = "Price2";
                    oColumn.Ordinal = 1;
                    oColumn.Flags = 120;
                    oColumn.Size = 0;
                    oColumn.DataType = 131;
                    oColumn.Precision = 16;
                    oColumn.NumericScale = 4;
                    oColumn.Nullable = true;

                    oTransformation.SourceColumns.Add(oColumn);

                }


                {
                    var oColumn = oTransformation.DestinationColumns.New("price2", 1);

                    oColumn.Name = "price2";
                    oColumn.Ordinal = 1;
                    oColumn.Flags = 118;
                    oColumn.Size = 0;
                    oColumn.DataType = 6;
                    oColumn.Precision = 0;
                    oColumn.NumericScale = 0;
                    oColumn.Nullable = true;
                    oTransformation.DestinationColumns.Add(oColumn);

                }


                {
                    var oTransProps = oTransformation.TransformServerProperties;

                }
                oCustomTask1.Transformations.Add(oTransformation);

            }
        }

        /// <summary>
        /// Maps Price3 to price3 with the same column settings as Price1.
        /// </summary>
        public void oCustomTask1_Trans_Sub5(DataPumpTask2 oCustomTask1)
        {

            {
                var oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
                oTransformation.Name = "DTSTransformation__5";
                oTransformation.TransformFlags = 63;
                oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
                oTransformation.ForceBlobsInMemory = false;
                oTransformation.InMemoryBlobSize = 1048576;
                oTransformation.TransformPhases = 4;


                {
                    var oColumn = oTransformation.SourceColumns.New("Price3", 1);

                    oColumn.Name = "Price3";
                    oColumn.Ordinal = 1;
                    oColumn.Flags = 120;
                    oColumn.Size = 0;
                    oColumn.DataType = 131;
                    oColumn.Precision = 16;
                    oColumn.NumericScale = 4;
                    oColumn.Nullable = true;

                    oTransformation.SourceColumns.Add(oColumn);

                }


                {
                    var oColumn = oTransformation.DestinationColumns.New("price3", 1);

                    oColumn.Name = "price3";
                    oColumn.Ordinal = 1;
                    oColumn.Flags = 118;
                    oColumn.Size = 0;
                    oColumn.DataType = 6;
                    oColumn.Precision = 0;
                    oColumn.NumericScale = 0;
                    oColumn.Nullable = true;
                    oTransformation.DestinationColumns.Add(oColumn);

                }


                {
                    var oTransProps = oTransformation.TransformServerProperties;

                }
                oCustomTask1.Transformations.Add(oTransformation);

            }
        }

        /// <summary>
        /// Maps Price4 to price4 with the same column settings as Price1.
        /// </summary>
        public void oCustomTask1_Trans_Sub6(DataPumpTask2 oCustomTask1)
        {

            {
                var oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
                oTransformation.Name = "DTSTransformation__6";
                oTransformation.TransformFlags = 63;
                oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
                oTransformation.ForceBlobsInMemory = false;
                oTransformation.InMemoryBlobSize = 1048576;
                oTransformation.TransformPhases = 4;


                {
                    var oColumn = oTransformation.SourceColumns.New("Price4", 1);

                    oColumn.Name = "Price4";
                    oColumn.Ordinal = 1;
                    oColumn.Flags = 120;
                    oColumn.Size = 0;
                    oColumn.DataType = 131;
                    oColumn.Precision = 16;
                    oColumn.NumericScale = 4;
                    oColumn.Nullable = true;

                    oTransformation.SourceColumns.Add(oColumn);

                }


                {
                    var oColumn = oTransformation.DestinationColumns.New("price4", 1);

                    oColumn.Name = "price4";
                    oColumn.Ordinal = 1;
                    oColumn.Flags = 118;
                    oColumn.Size = 0;
                    oColumn.DataType = 6;
                    oColumn.Precision = 0;
                    oColumn.NumericScale = 0;
                    oColumn.Nullable = true;
                    oTransformation.DestinationColumns.Add(oColumn);

                }


                {
                    var oTransProps = oTransformation.TransformServerProperties;

                }
                oCustomTask1.Transformations.Add(oTransformation);

            }
        }

        /// <summary>
        /// Maps Price5 to price5, the last of the seven mappings that Task_Sub1 adds, with the same
        /// column settings as Price1.
        /// </summary>
        public void oCustomTask1_Trans_Sub7(DataPumpTask2 oCustomTask1)
        {

            {
                var oTransformation = (Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
                oTransformation.Name = "DTSTransformation__7";
                oTransformation.TransformFlags = 63;
                oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
                oTransformation.ForceBlobsInMemory = false;
                oTransformation.InMemoryBlobSize = 1048576;
                oTransformation.TransformPhases = 4;


                {
                    var oColumn = oTransformation.SourceColumns.New("Price5", 1);

                    oColumn.Name = "Price5";
                    oColumn.Ordinal = 1;
                    oColumn.Flags = 120;
                    oColumn.Size = 0;
                    oColumn.DataType = 131;
                    oColumn.Precision = 16;
                    oColumn.NumericScale = 4;
                    oColumn.Nullable = true;

                    oTransformation.SourceColumns.Add(oColumn);

                }


                {
                    var oColumn = oTransformation.DestinationColumns.New("price5", 1);

                    oColumn.Name = "price5";
                    oColumn.Ordinal = 1;
                    oColumn.Flags = 118;
                    oColumn.Size = 0;
                    oColumn.DataType = 6;
                    oColumn.Precision = 0;
                    oColumn.NumericScale = 0;
                    oColumn.Nullable = true;
                    oTransformation.DestinationColumns.Add(oColumn);

                }


                {
                    var oTransProps = oTransformation.TransformServerProperties;

                }
                // Adding this last transformation completes the column mapping before Task_Sub1
                // adds the task to the package.
                oCustomTask1.Transformations.Add(oTransformation);

            }
        }
    }
}
