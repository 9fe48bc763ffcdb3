/*
 * Checks each export class end to end against the two test databases: a server table named source
 * is filled, DoExport copies from it into the class's local table, and the rows read back from the
 * local file must match. Jobs holds one case per class, and Classes turns its keys into theory
 * data, so one key serves as the class name, the local table name and DoExport's first argument.
 * Every export runs inside Databases.Boxes, which collects the message boxes it shows. A clean run
 * must show none, while each failure case expects exactly one box that begins with the failed
 * step's line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace DTSInterface.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// One export a class: a new instance's DoExport, the server table "source" (named with
        /// the source names that the class maps), its rows, and the rows that its local table
        /// must hold after two runs on that instance, one row each. The
        /// local file keeps text as text, whole numbers as long and other numbers as double.
        /// </summary>
        private class Job
        {
            /// <summary>
            /// Called once per test to make a new instance, and both DoExport calls of that test go
            /// through the delegate it returns, so the two runs share one instance.
            /// </summary>
            public Func<Action<string, string>> New;
            public string Columns;
            public object[][] Rows;
            public object[][] Expected;
        }

        private static object[] Row(params object[] values) => values;

        /// <summary>
        /// The 250 milliseconds show which classes keep fractions of a second: TDefVip expects
        /// 12:30:15.25, while the VDefPosDis jobs expect whole seconds, as ConvertTo's text case
        /// would write them with the format yyyy-MM-dd HH:mm:ss.
        /// </summary>
        private static readonly DateTime Noon = new DateTime(2026, 3, 1, 12, 30, 15, 250);

        /// <summary>
        /// Expected shows the conversions the copy makes: numeric 20m comes back as 20L and 10.5m
        /// as 10.5, smallint sex 1 comes back as the text "1", and nonzero numbers such as
        /// defaultcharge 5, ifcharge 2 and abolished 3 come back as 1, as ConvertTo's boolean case
        /// gives true for any nonzero value.
        /// </summary>
        private static readonly Dictionary<string, Job> Jobs = new Dictionary<string, Job>
        {
            ["TAccFPrice"] = new Job
            {
                New = () => new TAccFPrice().DoExport,
                Columns = "store varchar(20), style varchar(20), price1 numeric(16,4), price2 numeric(16,4), price3 numeric(16,4), price4 numeric(16,4), price5 numeric(16,4)",
                Rows = new[] { Row("S01", "A100", 10.5m, 20m, 30.25m, 40m, 50.125m), Row("S02", "A200", 1m, 2m, 3m, 4m, null) },
                Expected = new[] { Row("S01", "A100", 10.5, 20L, 30.25, 40L, 50.125), Row("S02", "A200", 1L, 2L, 3L, 4L, null) },
            },
            ["TAccPrice"] = new Job
            {
                New = () => new TAccPrice().DoExport,
                Columns = "store varchar(20), style varchar(20), fprice numeric(16,4)",
                Rows = new[] { Row("S01", "A100", 99.9m), Row("S02", "A200", 120m) },
                Expected = new[] { Row("S01", "A100", 99.9), Row("S02", "A200", 120L) },
            },
            ["TAccStylePrice"] = new Job
            {
                New = () => new TAccStylePrice().DoExport,
                Columns = "store varchar(20), style varchar(20), fprice numeric(16,4)",
                Rows = new[] { Row("S01", "B100", 5.5m), Row("S02", "B200", 6m) },
                Expected = new[] { Row("S01", "B100", 5.5), Row("S02", "B200", 6L) },
            },
            ["TDefEmp"] = new Job
            {
                New = () => new TDefEmp().DoExport,
                Columns = "store varchar(20), sex smallint, posdis numeric(6,4), empid varchar(20), empname varchar(20)",
                Rows = new[] { Row("S01", 1, 0.85m, "E01", "Ann"), Row("S02", 0, 1m, "E02", "Bob") },
                Expected = new[] { Row("S01", "1", 0.85, "E01", "Ann"), Row("S02", "0", 1L, "E02", "Bob") },
            },
            ["TDefPayWay"] = new Job
            {
                New = () => new TDefPayWay().DoExport,
                Columns = "payway varchar(2), ifcash smallint, ifcharge smallint, defaultcharge smallint, paywayname varchar(20)",
                Rows = new[] { Row("01", 1, 0, 5, "Cash"), Row("02", 0, 2, 0, "Card") },
                Expected = new[] { Row("01", 1L, 0L, 1L, "Cash"), Row("02", 0L, 1L, 0L, "Card") },
            },
            ["TDefSku"] = new Job
            {
                New = () => new TDefSku().DoExport,
                Columns = "sku varchar(20), style varchar(20), clr varchar(20), size varchar(20), pname varchar(255)",
                Rows = new[] { Row("K01", "A100", "RED", "M", "Shirt"), Row("K02", "A100", "BLUE", "L", null) },
                Expected = new[] { Row("K01", "A100", "RED", "M", "Shirt"), Row("K02", "A100", "BLUE", "L", null) },
            },
            ["TDefStore"] = new Job
            {
                New = () => new TDefStore().DoExport,
                Columns = "buyer_id varchar(20), store varchar(20), st_name varchar(255)",
                Rows = new[] { Row("B01", "S01", "North shop"), Row("B02", "S02", "South shop") },
                Expected = new[] { Row("B01", "S01", "North shop"), Row("B02", "S02", "South shop") },
            },
            ["TDefStyle"] = new Job
            {
                New = () => new TDefStyle().DoExport,
                Columns = "style varchar(20), unit varchar(20), remark varchar(255), attrib20 varchar(20), " + string.Join(", ", Enumerable.Range(1, 10).Select(i => "attrib" + i + " varchar(20)")) + ", stylename varchar(255), dprice numeric(16,4)",
                Rows = new[]
                {
                    Row("A100", "pc", "cotton", "x20", "x1", "x2", "x3", "x4", "x5", "x6", "x7", "x8", "x9", "x10", "Shirt", 59.9m),
                    Row("A200", "pair", null, "y20", "y1", "y2", "y3", "y4", "y5", "y6", "y7", "y8", "y9", "y10", "Socks", 9m),
                },
                Expected = new[]
                {
                    Row("A100", "pc", "cotton", "x20", "x1", "x2", "x3", "x4", "x5", "x6", "x7", "x8", "x9", "x10", "Shirt", 59.9),
                    Row("A200", "pair", null, "y20", "y1", "y2", "y3", "y4", "y5", "y6", "y7", "y8", "y9", "y10", "Socks", 9L),
                },
            },
            ["TDefVip"] = new Job
            {
                New = () => new TDefVip().DoExport,
                Columns = "vipno varchar(20), sex smallint, birthday varchar(10), valid_date timestamp, viptype smallint, cardno varchar(20), idno varchar(20), vipname varchar(20), vipename varchar(20)",
                Rows = new[] { Row("V01", 1, "1990-05-01", Noon, 2, "C01", "ID01", "Li", "Lee"), Row("V02", 0, null, null, 1, "C02", null, "Wang", null) },
                Expected = new[] { Row("V01", "1", "1990-05-01", "2026-03-01 12:30:15.25", 2L, "C01", "ID01", "Li", "Lee"), Row("V02", "0", null, null, 1L, "C02", null, "Wang", null) },
            },
            ["TDefVipDis"] = new Job
            {
                New = () => new TDefVipDis().DoExport,
                Columns = "brand varchar(20), discount1 numeric(6,4), discount2 numeric(6,4), viptype smallint",
                Rows = new[] { Row("BR1", 0.9m, 0.85m, 1), Row("BR2", 1m, 0.95m, 2) },
                Expected = new[] { Row("BR1", 0.9, 0.85, 1L), Row("BR2", 1L, 0.95, 2L) },
            },
            ["TDefVipType"] = new Job
            {
                New = () => new TDefVipType().DoExport,
                Columns = "viptype smallint, viptypename varchar(255)",
                Rows = new[] { Row(1, "Silver"), Row(2, "Gold") },
                Expected = new[] { Row(1L, "Silver"), Row(2L, "Gold") },
            },
            ["TSysUser"] = new Job
            {
                New = () => new TSysUser().DoExport,
                Columns = "password varchar(255), userid varchar(20), username varchar(20)",
                Rows = new[] { Row("p1", "U01", "Ann"), Row(null, "U02", "Bob") },
                Expected = new[] { Row("p1", "U01", "Ann"), Row(null, "U02", "Bob") },
            },
            ["VDefPosDis"] = new Job
            {
                New = () => new VDefPosDis().DoExport,
                Columns = "id numeric(10,0), name varchar(255), describe varchar(255), type int, vipcondition varchar(255), skucondition varchar(255), exestyle smallint, execontent varchar(255), message varchar(255), "
                    + "datebegin varchar(20), dateend varchar(20), store varchar(20), novipdiscount smallint, creater varchar(20), createtime timestamp, conditiondes varchar(255), abolished smallint",
                Rows = new[]
                {
                    Row(1m, "Spring", "10% off", 1, "vip", "sku", 2, "0.9", "Welcome", "2026-03-01", "2026-03-31", "S01", 0, "Ann", Noon, "all", 0),
                    Row(2m, "Summer", null, 3, null, null, 1, "5", null, "2026-06-01", "2026-06-30", "S02", 1, "Bob", null, null, 1),
                },
                Expected = new[]
                {
                    Row(1L, "Spring", "10% off", 1L, "vip", "sku", 2L, "0.9", "Welcome", "2026-03-01", "2026-03-31", "S01", 0L, "Ann", "2026-03-01 12:30:15", "all", 0L),
                    Row(2L, "Summer", null, 3L, null, null, 1L, "5", null, "2026-06-01", "2026-06-30", "S02", 1L, "Bob", null, null, 1L),
                },
            },
            ["VDefPosDisSku"] = new Job
            {
                New = () => new VDefPosDisSku().DoExport,
                Columns = "flowno numeric(10,0), posdisname varchar(255), describe varchar(255), message varchar(255), dateend varchar(20), novipdisc smallint, creater varchar(20), createtime timestamp, datebegin varchar(20)",
                Rows = new[] { Row(7m, "Spring", "10% off", "Welcome", "2026-03-31", 1, "Ann", Noon, "2026-03-01"), Row(8m, "Summer", null, null, null, 0, null, null, null) },
                Expected = new[] { Row(7L, "Spring", "10% off", "Welcome", "2026-03-31", 1L, "Ann", "2026-03-01 12:30:15", "2026-03-01"), Row(8L, "Summer", null, null, null, 0L, null, null, null) },
            },
            ["VDefPosDisSkuDt"] = new Job
            {
                New = () => new VDefPosDisSkuDt().DoExport,
                Columns = "flowno numeric(10,0), sku varchar(20), exetype smallint, execontent varchar(50)",
                Rows = new[] { Row(7m, "K01", 1, "0.9"), Row(8m, "K02", 2, null) },
                Expected = new[] { Row(7L, "K01", 1L, "0.9"), Row(8L, "K02", 2L, null) },
            },
            ["VDefPosDisSkuRel"] = new Job
            {
                New = () => new VDefPosDisSkuRel().DoExport,
                Columns = "flowno numeric(10,0), store varchar(20), abolished smallint",
                Rows = new[] { Row(7m, "S01", 0), Row(8m, "S02", 3) },
                Expected = new[] { Row(7L, "S01", 0L), Row(8L, "S02", 1L) },
            },
        };

        /// <summary>
        /// One theory case per Jobs key, each a one-element array holding the class name.
        /// </summary>
        public static IEnumerable<object[]> Classes => Jobs.Keys.Select(name => new object[] { name });

        /// <summary>
        /// The first line of each failure box these tests expect, ending in CRLF like the lines
        /// after it.
        /// </summary>
        private const string Failed = "DTSStep_DTSDataPumpTask_1 failed\r\n";

        [Theory, MemberData(nameof(Classes))]
        public void ExportCopiesTheServerRowsIntoTheClassTable(string name)
        {
            Job job = Jobs[name];
            Databases.NewLocalFile();
            // Both ends are rebuilt for every case, so no rows from an earlier case or class
            // remain in either database.
            Databases.ServerTable("source", job.Columns, job.Rows);

            Action<string, string> export = job.New();
            Assert.Empty(Databases.Boxes(() =>
            {
                // Ordering by the first column and taking limit 1 and then offset 1 splits the two
                // source rows between the runs, so each run copies exactly one row.
                export(name, "select * from source order by 1 limit 1");
                export(name, "select * from source order by 1 offset 1");
            }));

            // LocalRows reads in rowid order, so this also checks that the second run's row was
            // appended after the first.
            Assert.Equal(job.Expected, Databases.LocalRows(name));
        }

        [Theory, MemberData(nameof(Classes))]
        public void AQueryWithoutTheMappedColumnsShowsOneBoxAndCopiesNothing(string name)
        {
            Databases.NewLocalFile();

            // The query gives one column that no class maps, so the stub's SourceOrdinal throws
            // before any row is read. No server table is made here because this query needs none.
            string box = Assert.Single(Databases.Boxes(() => Jobs[name].New()(name, "select 1 as unmapped")));

            // The box must hold the failed line, then DTS, then the stub's message. \w+ matches
            // whichever mapped column is looked up first.
            Assert.Matches("^" + Failed + "DTS\r\nThe source rowset has no column named \\w+\\.$", box);
            Assert.Empty(Databases.LocalRows(name));
        }

        [Fact]
        public void AValueThatDoesNotConvertShowsOneBoxAndKeepsNoRowOfTheBatch()
        {
            Databases.NewLocalFile();
            // The second row's id becomes 3000000000, above Int32.MaxValue of 2147483647, in a
            // column widened to numeric(12,0). The first row is left as it is.
            Databases.ServerTable("source", Jobs["VDefPosDis"].Columns.Replace("numeric(10,0)", "numeric(12,0)"),
                Jobs["VDefPosDis"].Rows[0], Jobs["VDefPosDis"].Rows[1].Select((value, i) => i == 0 ? 3000000000m : value).ToArray());

            // Ordered by id, row 1 converts and is inserted first. Row 2's id then fails to
            // convert to Int32 with an overflow whose message names Int32. The transaction is
            // disposed without Commit, so the first row is rolled back too.
            string box = Assert.Single(Databases.Boxes(() => new VDefPosDis().DoExport("VDefPosDis", "select * from source order by 1")));

            Assert.StartsWith(Failed, box);
            Assert.Contains("Int32", box);
            Assert.Empty(Databases.LocalRows("VDefPosDis"));
        }

        [Fact]
        public void AMissingLocalFileShowsOneBoxAndIsNotMade()
        {
            Databases.ServerTable("source", Jobs["TDefStore"].Columns, Jobs["TDefStore"].Rows);
            Databases.NewLocalFile();
            // NewLocalFile first makes the DB folder, so only the file itself is missing. The stub
            // opens the local file with SqliteOpenMode.ReadWrite, which fails on a missing file
            // rather than creating one, so the step fails and no file appears.
            File.Delete(Databases.LocalFile);

            string box = Assert.Single(Databases.Boxes(() => new TDefStore().DoExport("TDefStore", "select * from source")));

            Assert.StartsWith(Failed, box);
            Assert.False(File.Exists(Databases.LocalFile));
        }
    }
}
