/*
 * Tests against the database named in the test config, run through TestModule: they create or
 * clear their own rows, write through dbHelper and read back through DB queries. They cover
 * inserting and mapping entities, monthly counts and yearly sums, flow and table mapping lookups,
 * and picking the provider. TFlowMapping and TTableMapping are not created here and must already
 * exist; the tests only delete and insert their own rows in them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Velvetro.COMMON.Core;
using Velvetro.DataAccess.Common;
using Xunit;

namespace Velvetro.Tests
{
    /// <summary>The data-access jobs a module offers beyond the page.</summary>
    public class DataAccessTests
    {
        /// <summary>
        /// The class name and property names match the TEntity table and its columns, which the
        /// rows that New writes are then read back from.
        /// </summary>
        public class TEntity
        {
            public string FID { get; set; }

            public string FName { get; set; }

            public int? FCount { get; set; }

            public decimal? FPrice { get; set; }

            public DateTime? FSold { get; set; }
        }

        /// <summary>
        /// Reads the same rows: Title takes FName through ColumnName, and FAbsent has no column, so
        /// it keeps its initializer.
        /// </summary>
        public class EntityRow
        {
            public string FID { get; set; }

            [ColumnName("FName")]
            public string Title { get; set; }

            public int? FCount { get; set; }

            public decimal? FPrice { get; set; }

            public DateTime? FSold { get; set; }

            public string FAbsent { get; set; } = "default";
        }

        [Fact]
        public void NewAndQuery_EntitiesByColumnNameOrAttribute()
        {
            var module = new TestModule();
            module.DB.ExecuteNonQuery("drop table if exists TEntity");
            module.DB.ExecuteNonQuery("create table TEntity (FID varchar(36), FName varchar(50), FCount int, FPrice numeric(8,2), FSold date)");

            // Values are bound as they are, not as text in the machine's culture.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE writes 9.5 as 9,5 and puts the day first in dates, so the read-back values
            // show the insert does not go through culture-formatted text.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                module.dbHelper.New(new TEntity { FID = "1", FName = "One", FCount = 5, FPrice = 9.5m, FSold = new DateTime(2024, 3, 2) });
            }
            finally
            {
                // Restored in finally so a failed insert doesn't leave later code running in
                // de-DE.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            // The unset nullable fields go in as nulls.
            module.dbHelper.New(new TEntity { FID = "2", FName = "Two" });

            List<EntityRow> rows = module.DB.QueryForList<EntityRow>("select * from TEntity order by FID", null);
            Assert.Equal(2, rows.Count);
            Assert.Equal("One", rows[0].Title);
            Assert.Equal(5, rows[0].FCount);
            Assert.Equal(9.5m, rows[0].FPrice);
            Assert.Equal(new DateTime(2024, 3, 2), rows[0].FSold);
            // A null column is DBNull, which leaves the property at its default.
            Assert.Null(rows[1].FCount);
            Assert.Equal("default", rows[1].FAbsent);
            // QueryForObject maps its row the same way, ColumnName included.
            Assert.Equal("Two", module.DB.QueryForObject<EntityRow>("select * from TEntity where FID='2'", null).Title);
        }

        [Fact]
        public void Statistics_CountByMonthOnTextAndSumByYearOnDates()
        {
            var module = new TestModule();
            module.DB.ExecuteNonQuery("drop table if exists TStat");
            module.DB.ExecuteNonQuery("create table TStat (FText varchar(10), FDay date, FAmount int)");
            // Each date is stored both as text and as a real date, spread over 2023 and 2024.
            module.DB.ExecuteNonQuery("insert into TStat values ('2024-01-05','2024-01-05',2), ('2024-01-20','2024-01-20',3), ('2024-03-02','2024-03-02',4), ('2023-12-31','2023-12-31',10), ('2024-01-01','2024-01-01',1), ('2023-01-01','2023-01-01',1)");

            DataTable count = module.dbHelper.GetStatisticsCountData(new StatisticsModel
            {
                tableName = "TStat", dateField = "FText", beginDate = new DateTime(2024, 1, 1), endDate = new DateTime(2024, 12, 31)
            });
            Assert.Equal(2, count.Rows.Count);
            // XValue is formatted as a year and month; January counts 2024-01-05, 2024-01-20 and
            // 2024-01-01, March counts 2024-03-02, and the 2023 rows fall outside the range.
            Assert.Equal("2024年01月", count.Rows[0]["XValue"]);
            // Counts come back as long.
            Assert.Equal(3L, count.Rows[0]["YValue"]);
            Assert.Equal(1L, count.Rows[1]["YValue"]);

            // Here dbStringOrDate is set to date for the date column FDay, while the count over
            // the text column FText leaves it unset.
            DataTable sum = module.dbHelper.GetStatisticsSumData(new StatisticsModel
            {
                tableName = "TStat", dateField = "FDay", dbStringOrDate = "date", sumField = "FAmount", beginDate = new DateTime(2023, 1, 1), endDate = new DateTime(2024, 12, 31)
            });
            // Per year: 2023 sums 10 + 1 = 11 and 2024 sums 2 + 3 + 4 + 1 = 10.
            Assert.Equal("2023年", sum.Rows[0]["XValue"]);
            Assert.Equal(11L, sum.Rows[0]["YValue"]);
            Assert.Equal(10L, sum.Rows[1]["YValue"]);
        }

        [Fact]
        public void GetMappingFlowID_FindsTheEntitysFlowAndRefusesAnUnknownOne()
        {
            var module = new TestModule();
            // Cleared first, so a rerun doesn't add a second TOrder row.
            module.DB.ExecuteNonQuery("delete from TFlowMapping where FEntityName='TOrder'");
            module.DB.ExecuteNonQuery("insert into TFlowMapping values ('TOrder','Flow-1')");

            Assert.Equal("Flow-1", module.dbHelper.GetMappingFlowID("TOrder"));
            // An entity with no mapping row throws a fixed message rather than returning null.
            Exception unknown = Assert.Throws<Exception>(() => module.dbHelper.GetMappingFlowID("TNobody"));
            Assert.Equal("FlowMapping查找失败，请核对一下FlowMapping的数据", unknown.Message);
        }

        [Fact]
        public void Connection_ProviderFromConfigAndTableMappingNames()
        {
            var module = new TestModule();
            // The type comes from the config's provider name Npgsql, and its parameters take the @
            // prefix.
            Assert.Equal(DbProviderType.PostgreSql, module.DB._DbProviderType);
            Assert.Equal("@", module.ParameterPrefix);
            Assert.Equal(DbProviderType.PostgreSql, new DbUtility(module.DB.ConnectionString, DbProviderType.PostgreSql)._DbProviderType);
            // An unknown invariant name throws ArgumentException; Firebird, though in the type
            // table, is expected to throw the same way on this host.
            Assert.Throws<ArgumentException>(() => new DbUtility(module.DB.ConnectionString, "No.Such.Provider"));
            Assert.Throws<ArgumentException>(() => new DbUtility(module.DB.ConnectionString, DbProviderType.Firebird));

            module.DB.ExecuteNonQuery("delete from TTableMapping where FMappingName='Conn'");
            module.DB.ExecuteNonQuery("insert into TTableMapping values ('Conn','TConn')");
            // A mapping name resolves to its table, and TConn given itself also gives TConn.
            Assert.Equal("TConn", module.DACommonHelper.GetTableName("Conn"));
            Assert.Equal("TConn", module.DACommonHelper.GetTableName("TConn"));
            Assert.Equal("TConn", module.dbHelper.GetTableName("Conn"));
            // A name with no mapping throws.
            Assert.Throws<Exception>(() => module.dbHelper.GetTableName("Nowhere"));
        }
    }
}
