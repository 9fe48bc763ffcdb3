/*
 * Exports member rows from a SQL Server query into an Access table by building a DTS package in
 * code and running it. DoExport sets package options, adds a SQL Server connection with ID 1 and a
 * Jet connection with ID 2, and adds one step. It then calls Task_Sub1, which builds the data pump
 * task and attaches nine single-column copy transformations through the oCustomTask1_Trans_Sub
 * methods. The step finds its task by name and the task finds its connections by ID, so those
 * names and IDs must stay matched. After Execute, tracePackageError checks each step's result, and
 * DoExport releases the package and puts a new one in its place.
 */
using System;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.Common;
using Microsoft.VisualBasic;
using DTSInterface;
using DTS;

namespace DTSInterface
{
	/// <summary>
	/// Builds a DTS package that copies member rows from SQL Server into an Access table, runs it
	/// once and reports any failed step. DoExport releases the package objects when it finishes and
	/// leaves a fresh package for the next export.
	/// </summary>
	public class TDefVip
	{
		/// <summary>
		/// Holds a package that no run has configured yet. It is typed as the base Package and is
		/// cast to Package2 at the start of each export.
		/// </summary>
		public DTS.Package goPackageOld;
		/// <summary>
		/// The package being configured and run. It is set only at the start of DoExport and reset
		/// to null at its end, so it is null before the first export and between exports. Task_Sub1
		/// reads this field, which means it can only be called while DoExport is building a
		/// package.
		/// </summary>
		public DTS.Package2 goPackage;
		public TDefVip()
		{
			// Creates the first package, so DoExport can be called right after construction
			// without any other setup.
			goPackageOld = new DTS.Package();
		}
		/// <summary>
		/// DstTblName is the Access table to write into, and strsql is the query run on SQL Server.
		/// The transformations expect the source columns VipNo, Sex, birthday, valid_date, VipType,
		/// CardNo, IdNo, VipName and VipEName, so the query must return columns with those names.
		/// </summary>
		public void DoExport(string DstTblName, string strsql)
		{
			// goPackageOld is a package that no run has used: the constructor's, or the fresh one
			// that the previous run left.
			goPackage = (DTS.Package2)goPackageOld;
			//
			// Set the package properties.
			//
			goPackage.Name = "TDefVip";
			goPackage.WriteCompletionStatusToNTEventLog = false;
			// With FailOnError off, a failed step does not make Execute raise an error. Failures
			// are found afterwards by tracePackageError, which reads each step's result.
			goPackage.FailOnError = false;
			goPackage.PackagePriorityClass = DTSPackagePriorityClass.DTSPriorityClass_Normal;
			goPackage.MaxConcurrentSteps = 4;
			goPackage.LineageOptions = DTSLineageOptions.DTSLineage_None;
			// The package runs with a transaction, but the step below sets
			// JoinTransactionIfPresent to false, so the data pump step does not enlist in it.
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

			//
			// Create the Connections.
			//
			DTS.Connection2 oConnection1 = (DTS.Connection2)goPackage.Connections.New("SQLOLEDB");
			oConnection1.Name = "Microsoft OLE DB Provider for SQL Server";
			// Task_Sub1 uses this ID as SourceConnectionID, so changing it here without changing
			// it there would leave the task with no source connection.
			oConnection1.ID = 1;
			oConnection1.Reusable = true;
			oConnection1.ConnectImmediate = false;
			// The server, login, password and database all come from AppConfig.
			// UseTrustedConnection is false, so the SQL login and password are what authenticate
			// the connection.
			oConnection1.DataSource = App.SystemFramework.AppConfig.pSQLSvrName;
			oConnection1.UserID = App.SystemFramework.AppConfig.pSQLUserName;
			oConnection1.Password = App.SystemFramework.AppConfig.pSQLUserPassword;
			oConnection1.ConnectionTimeout = 60;
			oConnection1.Catalog = App.SystemFramework.AppConfig.pSQLDBName;
			oConnection1.UseTrustedConnection = false;
			oConnection1.UseDSL = false;
			goPackage.Connections.Add((DTS.Connection)oConnection1);
			// Only the local reference is dropped. The connection stays in the package's
			// Connections collection, where the task looks it up by ID.
			oConnection1 = null;


			DTS.Connection2 oConnection2 = (DTS.Connection2)goPackage.Connections.New("Microsoft.Jet.OLEDB.4.0");
			oConnection2.Name = "Microsoft Access";
			// Task_Sub1 uses this ID as DestinationConnectionID.
			oConnection2.ID = 2;
			oConnection2.Reusable = true;
			oConnection2.ConnectImmediate = false;
			// The Access file path is built from the application's startup folder. For example,
			// with StartupPath C:\App and a database name x.mdb, the DataSource becomes
			// C:\App\DB\x.mdb.
			oConnection2.DataSource = System.Windows.Forms.Application.StartupPath + "\\" + "DB" + "\\" + App.SystemFramework.AppConfig.pAccessDBName1;
			oConnection2.Password = App.SystemFramework.AppConfig.pAccessDBPassword;
			// The Jet connection logs in as the Admin user, with the password taken from
			// AppConfig.
			oConnection2.UserID = "Admin";
			oConnection2.ConnectionTimeout = 60;
			oConnection2.UseTrustedConnection = false;
			oConnection2.UseDSL = false;
			goPackage.Connections.Add((DTS.Connection)oConnection2);
			oConnection2 = null;

			//
			// Create the Steps.
			//
			DTS.Step2 oStep = (DTS.Step2)goPackage.Steps.New();
			// The step is the unit the package schedules. It does no work itself and runs
			// whichever task is named in TaskName.
			oStep.Name = "DTSStep_DTSDataPumpTask_1";
			oStep.Description = "转换数据任务: 未定义";
			oStep.ExecutionStatus = DTSStepExecStatus.DTSStepExecStat_Waiting;
			// This must equal the Name that Task_Sub1 gives the data pump task. If the two strings
			// differ, the step cannot find its task.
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
			// With both this and the package's FailOnError set to false, a failure in this step is
			// only recorded in the step's ExecutionResult.
			oStep.FailPackageOnError = false;
			goPackage.Steps.Add((DTS.Step)oStep);
			oStep = null;
			//
			// Create the Tasks.
			//
			Task_Sub1(DstTblName, strsql);

			//
			// Execute the package.
			//
			goPackage.Execute();

			// Get the package error information.
			//
			tracePackageError((DTS.Package)goPackage);
			// Releases the package's COM resources. A fresh package then takes its place for the
			// next export.
			goPackage.UnInitialize();
			goPackage = null;
			// Replaces the package that was just used, so the next DoExport starts from an
			// unconfigured package instead of adding a second set of connections, steps and tasks
			// to the old one.
			goPackageOld = new DTS.Package();
		}
		/// <summary>
		/// Shows one modal message box for each step whose result is Failure. If every step
		/// succeeded, nothing is shown. With the single step that DoExport builds, at most one box
		/// appears.
		/// </summary>
		public void tracePackageError(DTS.Package oPackage)
		{
			//
			// Display any job step errors.
			//
			long lErrorCode = 0;
			string sSource;
			long lHelpContext = 0;
			string sDescription;
			string sHelpFile;
			string sInterfaceError;
			int iErrorCode;
			int iHelpContext;
			int i;
			string sMsg;
			// DTS collections are indexed from 1, so the loop runs from 1 to Count inclusive. For
			// example, with one step it checks only i = 1.
			for (i = 1; i <= oPackage.Steps.Count; i++)
			{
				if (oPackage.Steps.Item(i).ExecutionResult == DTSStepExecResult.DTSStepExecResult_Failure)
				{
					// Fills the out variables with the failed step's error code, source,
					// description, help file, help context and interface error.
					oPackage.Steps.Item(i).GetExecutionErrorInfo(out iErrorCode, out sSource, out sDescription, out sHelpFile, out iHelpContext, out sInterfaceError);
					lHelpContext = iHelpContext;
					lErrorCode = iErrorCode;
					// The message reads, for example, DTSStep_DTSDataPumpTask_1 failed, followed
					// by the error source and the description, each on its own line.
					sMsg = oPackage.Steps.Item(i).Name + " failed" + "\r\n" + sSource + "\r\n" + sDescription;
					// MsgBox is modal, so the loop waits for the user to press OK before it checks
					// the next step.
					Interaction.MsgBox(sMsg, MsgBoxStyle.OkOnly, null);
				}
			}
		}
		/// <summary>
		/// Creates the data pump task inside goPackage, configures it to read strsql from
		/// connection 1 and write to DstTblName on connection 2, adds the nine column
		/// transformations, and then registers the task with the package.
		/// </summary>
		public void Task_Sub1(string DstTblName, string strsql)
		{
			//' Create DataPumpTask2
			DTS.DataPumpTask2 oCustomTask1;

			DTS.Task oTask = goPackage.Tasks.New("DTSDataPumpTask");
			// The generic Task wraps the data pump object. Its data pump properties are only
			// reachable through CustomTask cast to DataPumpTask2.
			oCustomTask1 = (DTS.DataPumpTask2)oTask.CustomTask;


			//			' IDataPumpTask2 Properties
			oCustomTask1.Name = "DTSTask_DTSDataPumpTask_1";
			oCustomTask1.Description = "转换数据任务: 未定义";
			// The IDs 1 and 2 refer to the SQL Server and Access connections created in DoExport.
			oCustomTask1.SourceConnectionID = 1;
			oCustomTask1.SourceSQLStatement = strsql;
			oCustomTask1.DestinationConnectionID = 2;
			// The destination object is the Access table name passed in by the caller, used as
			// given.
			oCustomTask1.DestinationObjectName = DstTblName;
			oCustomTask1.ProgressRowCount = 1000;
			oCustomTask1.MaximumErrorCount = 0;
			oCustomTask1.FetchBufferSize = 1;
			oCustomTask1.UseFastLoad = true;
			oCustomTask1.InsertCommitSize = 0;
			oCustomTask1.ExceptionFileColumnDelimiter = "|";
			oCustomTask1.ExceptionFileRowDelimiter = "\r\n";
			oCustomTask1.AllowIdentityInserts = false;
			oCustomTask1.FirstRow = 0;
			oCustomTask1.LastRow = 0;
			oCustomTask1.FastLoadOptions = DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
			oCustomTask1.ExceptionFileOptions = DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
			oCustomTask1.DataPumpOptions = 0;
			// Each call adds one transformation that copies one source column to one destination
			// column. Together the nine calls decide which destination columns receive data from
			// the pump.
			oCustomTask1_Trans_Sub1(oCustomTask1);
			oCustomTask1_Trans_Sub2(oCustomTask1);
			oCustomTask1_Trans_Sub3(oCustomTask1);
			oCustomTask1_Trans_Sub4(oCustomTask1);
			oCustomTask1_Trans_Sub5(oCustomTask1);
			oCustomTask1_Trans_Sub6(oCustomTask1);
			oCustomTask1_Trans_Sub7(oCustomTask1);
			oCustomTask1_Trans_Sub8(oCustomTask1);
			oCustomTask1_Trans_Sub9(oCustomTask1);

			// The task is added only after all transformations are attached, so the package
			// receives it fully configured.
			goPackage.Tasks.Add(oTask);


			oCustomTask1 = null;
			oTask = null;
		}
		/// <summary>
		/// Copies VipNo to vipno. Every Trans_Sub method follows the same pattern: create a
		/// DataPumpTransformCopy, describe exactly one source column and one destination column,
		/// and add the transformation to the task.
		/// </summary>
		public void oCustomTask1_Trans_Sub1(DTS.DataPumpTask2 oCustomTask1)
		{
			DTS.Column oColumn;
			// New creates the transformation but does not attach it. It only becomes part of the
			// task when Transformations.Add is called at the end of the method.
			DTS.Transformation2 oTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
			oTransformation.Name = "DTSTransformation__1";
			oTransformation.TransformFlags = 63;
			oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
			oTransformation.ForceBlobsInMemory = false;
			oTransformation.InMemoryBlobSize = 1048576;
			oTransformation.TransformPhases = 4;

			// The second argument, 1, is the column's position within this transformation's own
			// source list, not its position in the query result. That is why every method uses
			// ordinal 1.
			oColumn = oTransformation.SourceColumns.New("VipNo", 1);
			oColumn.Name = "VipNo";
			oColumn.Ordinal = 1;
			oColumn.Flags = 32776;
			oColumn.Size = 20;
			oColumn.DataType = 129;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			// The source column is declared not nullable, while the destination column below
			// accepts nulls.
			oColumn.Nullable = false;
			oTransformation.SourceColumns.Add(oColumn);
			oColumn = null;
			// The destination name is spelled in lowercase, vipno, unlike the source name VipNo.
			oColumn = oTransformation.DestinationColumns.New("vipno", 1);
			oColumn.Name = "vipno";
			oColumn.Ordinal = 1;
			oColumn.Flags = 102;
			oColumn.Size = 20;
			oColumn.DataType = 130;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = true;
			oTransformation.DestinationColumns.Add(oColumn);
			oColumn = null;
			DTS.Properties oTransProps = oTransformation.TransformServerProperties;
			oTransProps = null;

			oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
			oTransformation = null;
		}


		public void oCustomTask1_Trans_Sub2(DTS.DataPumpTask2 oCustomTask1)
		{
			DTS.Column oColumn;
			DTS.Transformation2 oTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
			// Copies Sex to sex. The two sides carry different DataType codes, and the destination
			// is declared with Size 1.
			oTransformation.Name = "DTSTransformation__2";
			oTransformation.TransformFlags = 63;
			oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
			oTransformation.ForceBlobsInMemory = false;
			oTransformation.InMemoryBlobSize = 1048576;
			oTransformation.TransformPhases = 4;

			oColumn = oTransformation.SourceColumns.New("Sex", 1);
			oColumn.Name = "Sex";
			oColumn.Ordinal = 1;
			oColumn.Flags = 24;
			oColumn.Size = 0;
			oColumn.DataType = 2;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = false;
			oTransformation.SourceColumns.Add(oColumn);
			oColumn = null;
			oColumn = oTransformation.DestinationColumns.New("sex", 1);
			oColumn.Name = "sex";
			oColumn.Ordinal = 1;
			oColumn.Flags = 102;
			oColumn.Size = 1;
			oColumn.DataType = 130;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = true;
			oTransformation.DestinationColumns.Add(oColumn);
			oColumn = null;
			DTS.Properties oTransProps = oTransformation.TransformServerProperties;
			oTransProps = null;

			oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
			oTransformation = null;
		}


		public void oCustomTask1_Trans_Sub3(DTS.DataPumpTask2 oCustomTask1)
		{
			DTS.Column oColumn;
			DTS.Transformation2 oTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
			// Copies birthday to birthday. The source is declared with Size 10 and the destination
			// with Size 20.
			oTransformation.Name = "DTSTransformation__3";
			oTransformation.TransformFlags = 63;
			oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
			oTransformation.ForceBlobsInMemory = false;
			oTransformation.InMemoryBlobSize = 1048576;
			oTransformation.TransformPhases = 4;

			oColumn = oTransformation.SourceColumns.New("birthday", 1);
			oColumn.Name = "birthday";
			oColumn.Ordinal = 1;
			oColumn.Flags = 112;
			oColumn.Size = 10;
			oColumn.DataType = 129;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = true;
			oTransformation.SourceColumns.Add(oColumn);
			oColumn = null;
			oColumn = oTransformation.DestinationColumns.New("birthday", 1);
			oColumn.Name = "birthday";
			oColumn.Ordinal = 1;
			oColumn.Flags = 102;
			oColumn.Size = 20;
			oColumn.DataType = 130;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = true;
			oTransformation.DestinationColumns.Add(oColumn);
			oColumn = null;
			DTS.Properties oTransProps = oTransformation.TransformServerProperties;
			oTransProps = null;

			oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
			oTransformation = null;
		}


		public void oCustomTask1_Trans_Sub4(DTS.DataPumpTask2 oCustomTask1)
		{
			DTS.Column oColumn;
			DTS.Transformation2 oTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
			// Copies valid_date to valid_date. Source and destination are described with different
			// DataType and Flags values.
			oTransformation.Name = "DTSTransformation__4";
			oTransformation.TransformFlags = 63;
			oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
			oTransformation.ForceBlobsInMemory = false;
			oTransformation.InMemoryBlobSize = 1048576;
			oTransformation.TransformPhases = 4;

			oColumn = oTransformation.SourceColumns.New("valid_date", 1);
			oColumn.Name = "valid_date";
			oColumn.Ordinal = 1;
			oColumn.Flags = 120;
			oColumn.Size = 0;
			oColumn.DataType = 135;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = true;
			oTransformation.SourceColumns.Add(oColumn);
			oColumn = null;
			oColumn = oTransformation.DestinationColumns.New("valid_date", 1);
			oColumn.Name = "valid_date";
			oColumn.Ordinal = 1;
			oColumn.Flags = 118;
			oColumn.Size = 0;
			oColumn.DataType = 7;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = true;
			oTransformation.DestinationColumns.Add(oColumn);
			oColumn = null;
			DTS.Properties oTransProps = oTransformation.TransformServerProperties;
			oTransProps = null;

			oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
			oTransformation = null;
		}


		public void oCustomTask1_Trans_Sub5(DTS.DataPumpTask2 oCustomTask1)
		{
			DTS.Column oColumn;
			DTS.Transformation2 oTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
			// Copies VipType into disc_type. This is the only mapping in which the destination
			// name differs from the source name by more than case and underscores.
			oTransformation.Name = "DTSTransformation__5";
			oTransformation.TransformFlags = 63;
			oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
			oTransformation.ForceBlobsInMemory = false;
			oTransformation.InMemoryBlobSize = 1048576;
			oTransformation.TransformPhases = 4;

			oColumn = oTransformation.SourceColumns.New("VipType", 1);
			oColumn.Name = "VipType";
			oColumn.Ordinal = 1;
			oColumn.Flags = 24;
			oColumn.Size = 0;
			oColumn.DataType = 2;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = false;
			oTransformation.SourceColumns.Add(oColumn);
			oColumn = null;
			oColumn = oTransformation.DestinationColumns.New("disc_type", 1);
			oColumn.Name = "disc_type";
			oColumn.Ordinal = 1;
			oColumn.Flags = 118;
			oColumn.Size = 0;
			oColumn.DataType = 2;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = true;
			oTransformation.DestinationColumns.Add(oColumn);
			oColumn = null;
			DTS.Properties oTransProps = oTransformation.TransformServerProperties;
			oTransProps = null;

			oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
			oTransformation = null;
		}

		public void oCustomTask1_Trans_Sub6(DTS.DataPumpTask2 oCustomTask1)
		{
			DTS.Column oColumn;
			DTS.Transformation2 oTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
			// Copies CardNo to card_no. The source is not nullable and the destination is.
			oTransformation.Name = "DTSTransformation__6";
			oTransformation.TransformFlags = 63;
			oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
			oTransformation.ForceBlobsInMemory = false;
			oTransformation.InMemoryBlobSize = 1048576;
			oTransformation.TransformPhases = 4;

			oColumn = oTransformation.SourceColumns.New("CardNo", 1);
			oColumn.Name = "CardNo";
			oColumn.Ordinal = 1;
			oColumn.Flags = 8;
			oColumn.Size = 20;
			oColumn.DataType = 129;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = false;
			oTransformation.SourceColumns.Add(oColumn);
			oColumn = null;
			oColumn = oTransformation.DestinationColumns.New("card_no", 1);
			oColumn.Name = "card_no";
			oColumn.Ordinal = 1;
			oColumn.Flags = 102;
			oColumn.Size = 20;
			oColumn.DataType = 130;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = true;
			oTransformation.DestinationColumns.Add(oColumn);
			oColumn = null;
			DTS.Properties oTransProps = oTransformation.TransformServerProperties;
			oTransProps = null;

			oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
			oTransformation = null;
		}

		public void oCustomTask1_Trans_Sub7(DTS.DataPumpTask2 oCustomTask1)
		{
			DTS.Column oColumn;
			DTS.Transformation2 oTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
			// Copies IdNo to id_no. Both sides are nullable and declared with Size 20.
			oTransformation.Name = "DTSTransformation__7";
			oTransformation.TransformFlags = 63;
			oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
			oTransformation.ForceBlobsInMemory = false;
			oTransformation.InMemoryBlobSize = 1048576;
			oTransformation.TransformPhases = 4;

			oColumn = oTransformation.SourceColumns.New("IdNo", 1);
			oColumn.Name = "IdNo";
			oColumn.Ordinal = 1;
			oColumn.Flags = 104;
			oColumn.Size = 20;
			oColumn.DataType = 129;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = true;
			oTransformation.SourceColumns.Add(oColumn);
			oColumn = null;
			oColumn = oTransformation.DestinationColumns.New("id_no", 1);
			oColumn.Name = "id_no";
			oColumn.Ordinal = 1;
			oColumn.Flags = 102;
			oColumn.Size = 20;
			oColumn.DataType = 130;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = true;
			oTransformation.DestinationColumns.Add(oColumn);
			oColumn = null;
			DTS.Properties oTransProps = oTransformation.TransformServerProperties;
			oTransProps = null;

			oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
			oTransformation = null;
		}

		public void oCustomTask1_Trans_Sub8(DTS.DataPumpTask2 oCustomTask1)
		{
			DTS.Column oColumn;
			DTS.Transformation2 oTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
			// Copies VipName to vip_name. Both sides are nullable and declared with Size 20.
			oTransformation.Name = "DTSTransformation__8";
			oTransformation.TransformFlags = 63;
			oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
			oTransformation.ForceBlobsInMemory = false;
			oTransformation.InMemoryBlobSize = 1048576;
			oTransformation.TransformPhases = 4;

			oColumn = oTransformation.SourceColumns.New("VipName", 1);
			oColumn.Name = "VipName";
			oColumn.Ordinal = 1;
			oColumn.Flags = 104;
			oColumn.Size = 20;
			oColumn.DataType = 129;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = true;
			oTransformation.SourceColumns.Add(oColumn);
			oColumn = null;
			oColumn = oTransformation.DestinationColumns.New("vip_name", 1);
			oColumn.Name = "vip_name";
			oColumn.Ordinal = 1;
			oColumn.Flags = 102;
			oColumn.Size = 20;
			oColumn.DataType = 130;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = true;
			oTransformation.DestinationColumns.Add(oColumn);
			oColumn = null;
			DTS.Properties oTransProps = oTransformation.TransformServerProperties;
			oTransProps = null;

			oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
			oTransformation = null;
		}

		public void oCustomTask1_Trans_Sub9(DTS.DataPumpTask2 oCustomTask1)
		{
			DTS.Column oColumn;
			DTS.Transformation2 oTransformation = (DTS.Transformation2)oCustomTask1.Transformations.New("DTS.DataPumpTransformCopy");
			// Copies VipEName to vip_ename. This is the last of the nine transformations, numbered
			// DTSTransformation__9.
			oTransformation.Name = "DTSTransformation__9";
			oTransformation.TransformFlags = 63;
			oTransformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
			oTransformation.ForceBlobsInMemory = false;
			oTransformation.InMemoryBlobSize = 1048576;
			oTransformation.TransformPhases = 4;

			oColumn = oTransformation.SourceColumns.New("VipEName", 1);
			oColumn.Name = "VipEName";
			oColumn.Ordinal = 1;
			oColumn.Flags = 104;
			oColumn.Size = 20;
			oColumn.DataType = 129;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = true;
			oTransformation.SourceColumns.Add(oColumn);
			oColumn = null;
			oColumn = oTransformation.DestinationColumns.New("vip_ename", 1);
			oColumn.Name = "vip_ename";
			oColumn.Ordinal = 1;
			oColumn.Flags = 102;
			oColumn.Size = 20;
			oColumn.DataType = 130;
			oColumn.Precision = 0;
			oColumn.NumericScale = 0;
			oColumn.Nullable = true;
			oTransformation.DestinationColumns.Add(oColumn);
			oColumn = null;
			DTS.Properties oTransProps = oTransformation.TransformServerProperties;
			oTransProps = null;

			oCustomTask1.Transformations.Add((DTS.Transformation)oTransformation);
			oTransformation = null;
		}

	}
}
