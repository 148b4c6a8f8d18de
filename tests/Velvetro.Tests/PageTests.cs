/*
 * Tests the page calls end to end: each test builds a fresh four-row TItem table through
 * TestPage.WithItems, maps it as "Item", calls a page or module method and reads the effect back
 * with Names or Scalar. The rows are 1 Root (no parent, sort 1, code 01), 2 Child A (parent 1,
 * sort 1, code 0101), 3 Child B (parent 1, sort 2, code 0102) and 4 Grandchild (parent 2, sort 1,
 * code 010101), so every expected value can be traced from them. Tests rely on running one at a
 * time, because each one drops and recreates the shared table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velvetro.COMMON.Core;
using Xunit;

namespace Velvetro.Tests
{
    /// <summary>The page jobs: VelvetroPageHelper -> IPageCommon -> VelvetroModuleHelper -> DACommon / DBHelper.</summary>
    public class PageTests
    {
        /// <summary>
        /// Joins the FName values in row order, so each assertion on it checks the order as well as
        /// the set; a table with no FName column throws here.
        /// </summary>
        private static string Names(DataTable dt)
        {
            return string.Join(",", dt.Rows.Cast<DataRow>().Select(r => r["FName"]));
        }

        [Fact]
        public void GetAll_ReadsBackTheRows()
        {
            DataTable dt = TestPage.WithItems().GetAll("Item");

            Assert.Equal(4, dt.Rows.Count);
            Assert.Equal("Child B", dt.Select("FID='3'")[0]["FName"]);
        }

        [Fact]
        public void GetByID_ByIDOrAnotherField()
        {
            var page = TestPage.WithItems();

            Assert.Equal("Child A", Names(page.GetByID("Item", "2")));
            // FCode 0102 is row 3, and naming FName as the select field leaves it as the only
            // column.
            DataTable dt = page.GetByID("Item", "0102", "FCode", "FName");
            Assert.Equal("Child B", Names(dt));
            Assert.Single(dt.Columns);
        }

        [Fact]
        public void ExistField_LeavesOutTheRecordsOwnID()
        {
            var page = TestPage.WithItems();

            // The optional fourth argument is a record id to leave out: Root belongs to row 1, so
            // leaving out 1 finds nothing, while leaving out 2 still finds it.
            Assert.Equal(true, page.ExistField("Item", "FName", "Root").data);
            Assert.Equal(false, page.ExistField("Item", "FName", "None").data);
            Assert.Equal(false, page.ExistField("Item", "FName", "Root", "1").data);
            Assert.Equal(true, page.ExistField("Item", "FName", "Root", "2").data);
        }

        [Fact]
        public void ExistSortAndExistEditSort_WithAndWithoutFilter()
        {
            var page = TestPage.WithItems();

            // Without a filter, sorts 1 and 2 exist and 3 does not; a null sort counts as absent.
            // Under FParentID 2 only row 4 (sort 1) is looked at. ExistEditSort leaves out the
            // given id: sort 2 is held only by row 3, so leaving out 3 gives false.
            Assert.Equal(true, page.ExistSort("Item", 2).data);
            Assert.Equal(false, page.ExistSort("Item", 3).data);
            Assert.Equal(false, page.ExistSort("Item", null).data);
            Assert.Equal(true, page.ExistSort("Item", 1, "FParentID", "2").data);
            Assert.Equal(false, page.ExistSort("Item", 2, "FParentID", "2").data);
            Assert.Equal(true, page.ExistEditSort("Item", 1, "1").data);
            Assert.Equal(false, page.ExistEditSort("Item", 2, "3").data);
            // Among parent 1's rows, sort 1 is held only by row 2, so leaving out 2 gives false
            // and leaving out 3 gives true.
            Assert.Equal(false, page.ExistEditSort("Item", 1, "2", "FParentID", "1", "FSort").data);
            Assert.Equal(true, page.ExistEditSort("Item", 1, "3", "FParentID", "1", "FSort").data);
        }

        [Fact]
        public void GetMaxSort_WithAndWithoutFilter()
        {
            var page = TestPage.WithItems();

            // An empty filter result gives 0 rather than null.
            Assert.Equal(2, page.GetMaxSort("Item").data);
            Assert.Equal(1, page.GetMaxSort("Item", "FParentID", "2").data);
            Assert.Equal(0, page.GetMaxSort("Item", "FParentID", "none").data);
        }

        [Fact]
        public void GetCountByCondition_CountsAndRefusesAnUnknownField()
        {
            var page = TestPage.WithItems();

            // Only row 3 has parent 1 and sort 2, so totalCount is 1.
            VelvetroReturn count = page.GetCountByCondition("{\"TableName\":\"Item\",\"Condition\":{\"FParentID\":\"1\",\"FSort\":\"2\"}}");
            Assert.True(count.success);
            Assert.Equal(1, count.totalCount);

            // A condition field that the table lacks is refused, and the error ends with the
            // field's name.
            VelvetroReturn refused = page.GetCountByCondition("{\"TableName\":\"Item\",\"Condition\":{\"FNope\":\"1\"}}");
            Assert.False(refused.success);
            Assert.Equal("条件字段不存在：FNope", refused.errors);
        }

        [Fact]
        public void Delete_RemovesTheIDsInOneTransaction()
        {
            var page = TestPage.WithItems();

            Assert.True(page.Delete("Item", "1,2").success);
            // Rows 3 and 4 remain.
            Assert.Equal("Child B,Grandchild", Names(page.GetAll("Item", "FName")));

            // The second id fails in the database: the first delete is rolled back with it.
            VelvetroReturn failed = page.Delete("Item", "2,x", "FSort");
            // With FSort as the match field, id 2 hits row 3 and x cannot be compared with the int
            // column. So the count staying at 2 is what shows that row 3's removal was undone.
            Assert.False(failed.success);
            Assert.NotNull(failed.errors);
            Assert.Equal("2", page.Scalar("select count(1) from TItem"));
        }

        [Fact]
        public void DeleteBySetFlag_DefaultAndNamedFields()
        {
            var page = TestPage.WithItems();

            // With no DeleteField or Value, FIsDeleted is set to '1' on the matched ids, which
            // here are rows 1 and 2.
            Assert.True(page.DeleteBySetFlag("{\"TableName\":\"Item\",\"IDs\":\"1,2\"}").success);
            Assert.Equal("2", page.Scalar("select count(1) from TItem where FIsDeleted='1'"));

            // IDField switches the match to FCode, so 0102 marks row 3 with the given Value.
            Assert.True(page.DeleteBySetFlag("{\"TableName\":\"Item\",\"IDs\":\"0102\",\"IDField\":\"FCode\",\"DeleteField\":\"FIsDeleted\",\"Value\":\"gone\"}").success);
            Assert.Equal("3", page.Scalar("select FID from TItem where FIsDeleted='gone'"));

            // A DeleteField that is not a plain column name is refused before any SQL runs.
            VelvetroReturn refused = page.DeleteBySetFlag("{\"TableName\":\"Item\",\"IDs\":\"1\",\"DeleteField\":\"FName=FName;--\"}");
            Assert.False(refused.success);
            Assert.StartsWith("Invalid column name.", refused.errors);
        }

        [Fact]
        public void GetBySimpleCondition_ConditionSimpleConditionAndOrder()
        {
            DataTable dt = TestPage.WithItems().GetBySimpleCondition(
                "{\"TableName\":\"Item\",\"Condition\":{\"FParentID\":\"1\"},\"SimpleCondition\":{\"Field\":\"FName\",\"Value\":\"Child\",\"COperator\":\"Like\"},\"OrderFields\":\"FSort desc\"}");

            // Parent 1 rows whose name contains Child, ordered by FSort descending: sort 2 before
            // sort 1.
            Assert.Equal("Child B,Child A", Names(dt));
        }

        [Fact]
        public void GetBySimpleCondition_TreeConditionTakesTheCodesBelow()
        {
            // TreeCondition matches codes that start with the value, so 0101 takes itself and
            // 010101 but not 0102.
            DataTable dt = TestPage.WithItems().GetBySimpleCondition(
                "{\"TableName\":\"Item\",\"SelectFields\":\"FName\",\"TreeCondition\":{\"Field\":\"FCode\",\"Value\":\"0101\"},\"OrderFields\":\"FCode\"}");

            Assert.Equal("Child A,Grandchild", Names(dt));
        }

        [Fact]
        public void GetBySimpleCondition_ColNameToUpperAndEasyUITreeGrid()
        {
            // PostgreSQL folds unquoted column names to lower case, so an upper-case first column
            // shows that ColNameToUpper was applied.
            DataTable dt = TestPage.WithItems().GetBySimpleCondition(
                "{\"TableName\":\"Item\",\"OrderFields\":\"FID\",\"ColNameToUpper\":true,\"EasyUITreeGrid\":{\"RootParentIDValue\":\"1\"}}");

            Assert.Equal("FID", dt.Columns[0].ColumnName);
            // Ordered by FID, the parents are null, 1, 1 and 2. Both null and the root value 1
            // become empty strings, so only row 4 keeps "2".
            Assert.Equal(new[] { "", "", "", "2" }, dt.Rows.Cast<DataRow>().Select(r => (string)r["_parentId"]));
        }

        [Fact]
        public void GetPagingDataByCondition_UnpagedRunsPagedIsNotSupportedHere()
        {
            var page = TestPage.WithItems();
            string data = "{\"TableName\":\"Item\",\"Condition\":{\"FParentID\":\"1\"},\"OrderFields\":\"FSort desc\"}";

            // A missing PagingCondition and one with needPaging false both run unpaged.
            Assert.Equal("Child B,Child A", Names(page.GetPagingDataByCondition(data)));
            Assert.Equal("Child B,Child A", Names(page.GetPagingDataByCondition(data, new PagingCondition { needPaging = false })));

            // A default PagingCondition asks for paging, which throws on this PostgreSQL database;
            // the module's start/limit overload throws the same message.
            Exception paged = Assert.Throws<Exception>(() => page.GetPagingDataByCondition(data, new PagingCondition()));
            Assert.Equal("目前不支持PostgreSql数据库对通用分页方法的调用！", paged.Message);
            Exception startLimit = Assert.Throws<Exception>(() => page.Module.GetPagingDataByCondition(0, 2, "{\"TableName\":\"Item\",\"OrderBy\":\"FSort\",\"Condition\":\"\",\"Query\":\"\"}"));
            Assert.Equal(paged.Message, startLimit.Message);
        }

        [Fact]
        public void GetByComplexCondition_NestedGroupsOnANewModule()
        {
            var page = TestPage.WithItems();
            // Reads as FParentID=1 and (FSort=2 or FCode ends with 01). Row 2 passes through its
            // code and row 3 through its sort.
            string complex = "[{\"Field\":\"FParentID\",\"Value\":\"1\"},{\"Group\":["
                + "{\"Field\":\"FSort\",\"Value\":\"2\"},{\"JOperator\":\"OR\",\"Field\":\"FCode\",\"Value\":\"01\",\"COperator\":\"EndWith\"}]}]";
            // ComplexCondition travels as a JSON string inside the outer JSON, not as a nested
            // array.
            string data = JSSerialize.Serialize(new { TableName = "Item", ComplexCondition = complex, OrderFields = "FSort" });

            Assert.Equal("Child A,Child B", Names(page.GetByComplexCondition(data)));

            // BetweenAnd splits its value on the comma and compares the codes as text, so 010101
            // falls between 0101 and 0102 while 01 falls below.
            string between = JSSerialize.Serialize(new { TableName = "Item", ComplexCondition = "[{\"Field\":\"FCode\",\"Value\":\"0101,0102\",\"COperator\":\"BetweenAnd\"}]", OrderFields = "FCode" });
            Assert.Equal("Child A,Grandchild,Child B", Names(page.GetByComplexCondition(between)));

            // Items with no JOperator are combined with AND: sort strictly between 1 and 3 leaves
            // only sort 2, and row 3's code is in the list.
            string range = JSSerialize.Serialize(new { TableName = "Item", OrderFields = "FCode", ComplexCondition = "[{\"Field\":\"FSort\",\"Value\":\"1\",\"COperator\":\"GreaterThan\"},"
                + "{\"Field\":\"FSort\",\"Value\":\"3\",\"COperator\":\"LessThan\"},{\"Field\":\"FCode\",\"Value\":\"0101,0102\",\"COperator\":\"In\"}]" });
            Assert.Equal("Child B", Names(page.GetByComplexCondition(range)));

            Exception paged = Assert.Throws<Exception>(() => page.GetByComplexCondition(data, new PagingCondition()));
            Assert.Equal("目前不支持PostgreSql数据库对通用分页方法的调用！", paged.Message);
        }

        [Fact]
        public void NewOrEdit_NewWithFnMaxCodeAndDateFields_ThenEdit()
        {
            var page = TestPage.WithItems();
            // Resets the ItemCode counter so that the MaxCodeFields number below starts at 1.
            page.Run("delete from TMaxRecord where FName='ItemCode'");
            // FnFields values are written as SQL expressions (upper('new') stores NEW). A
            // MaxCodeFields value names a counter and is replaced by its next number, and a
            // DateFields value is stored as a timestamp.
            string data = JSSerialize.Serialize(new
            {
                TableName = "Item",
                NewOrEdit = "New",
                Fields = new Dictionary<string, object> { { "FName", "upper('new')" }, { "FCode", "ItemCode" }, { "FDate", "2024-05-06" } },
                FnFields = "FName",
                MaxCodeFields = "FCode",
                DateFields = "FDate"
            });

            VelvetroReturn created = page.NewOrEdit(data);
            Assert.True(created.success, created.errors);
            Assert.Equal("NEW|1|2024-05-06", page.Scalar("select FName || '|' || FCode || '|' || to_char(FDate, 'YYYY-MM-DD') from TItem where FID='" + created.id + "'"));

            // An edit reports the FID taken from its Condition as its id.
            VelvetroReturn edited = page.NewOrEdit("{\"TableName\":\"Item\",\"NewOrEdit\":\"Edit\",\"Fields\":{\"FName\":\"Edited\"},\"Condition\":{\"FID\":\"2\"}}");
            Assert.Equal("2", edited.id);
            Assert.Equal("Edited", page.Scalar("select FName from TItem where FID='2'"));
        }

        [Fact]
        public void NewOrEdit_SortModelMovesTheSortsBehindTheNewRow()
        {
            var page = TestPage.WithItems();

            // Field keys match whatever their case. Inserting at sort 2 moves row 3 from sort 2 to
            // sort 3, so ordering by FSort then FID gives Root, Child A, Grandchild, First, Child
            // B.
            VelvetroReturn created = page.NewOrEdit("{\"TableName\":\"Item\",\"NewOrEdit\":\"New\",\"Fields\":{\"FID\":\"5\",\"FNAME\":\"First\",\"FSORT\":\"2\"},\"SortModel\":{\"SortField\":\"FSort\"}}");
            Assert.Equal("5", created.id);
            Assert.Equal("Root,Child A,Grandchild,First,Child B", Names(page.Module.GetAll("Item", "*", "FSort, FID")));

            // An empty SortValue puts the row after the current highest sort, 3, giving 4.
            page.NewOrEdit("{\"TableName\":\"Item\",\"NewOrEdit\":\"New\",\"Fields\":{\"FID\":\"6\",\"FName\":\"Last\"},\"SortModel\":{\"SortField\":\"FSort\",\"SortValue\":\"\"}}");
            Assert.Equal("4", page.Scalar("select FSort from TItem where FID='6'"));
        }

        [Fact]
        public void SimpleNew_JsonAndDictionaryForms()
        {
            var page = TestPage.WithItems();
            page.Run("delete from TMaxRecord where FName='Simple'");

            // With no FID given, the new row gets a GUID id.
            VelvetroReturn created = page.SimpleNew("{\"TableName\":\"Item\",\"Fields\":{\"FName\":\"lower('NEW')\",\"FSort\":\"9\"},\"FnFields\":\"FName\"}");
            Assert.True(created.success, created.errors);
            Assert.True(Guid.TryParse(created.id, out _));
            Assert.Equal("new", page.Scalar("select FName from TItem where FID='" + created.id + "'"));

            // The Simple counter numbers FCode 1 and then 2, while the given FIDs stay as ids.
            Assert.Equal("7", page.SimpleNew("{\"TableName\":\"Item\",\"Fields\":{\"FID\":\"7\",\"FCode\":\"Simple\"},\"MaxCodeFields\":\"FCode\"}").id);
            Assert.Equal("8", page.SimpleNew("{\"TableName\":\"Item\",\"Fields\":{\"FID\":\"8\",\"FCode\":\"Simple\"},\"MaxCodeFields\":\"FCode\"}").id);
            Assert.Equal("2", page.Scalar("select FCode from TItem where FID='8'"));
            // An ID field numbered by MaxCodeFields returns its number.
            Assert.Equal("3", page.SimpleNew("{\"TableName\":\"Item\",\"Fields\":{\"FID\":\"Simple\"},\"MaxCodeFields\":\"FID\"}").id);

            // The dictionary form takes the physical table name and returns null here, even though
            // the row is written.
            Assert.Null(page.Module.SimpleNew("TItem", new Dictionary<string, object> { { "FID", "9" }, { "FName", "Dict" } }));
            Assert.Equal("Dict", page.Scalar("select FName from TItem where FID='9'"));
        }

        [Fact]
        public void SimpleEdit_JsonAndDictionaryForms()
        {
            var page = TestPage.WithItems();

            Assert.True(page.SimpleEdit("{\"TableName\":\"Item\",\"Fields\":{\"FName\":\"Renamed\",\"FSort\":\"7\"},\"Condition\":{\"FID\":\"2\"}}").success);
            Assert.Equal("Renamed7", page.Scalar("select FName || FSort from TItem where FID='2'"));

            // The dictionary condition matches parent 1 with sort 2, which is row 3.
            page.Module.SimpleEdit("TItem", new Dictionary<string, object> { { "FName", "Again" } }, new Dictionary<string, object> { { "FParentID", "1" }, { "FSort", "2" } });
            Assert.Equal("Again", page.Scalar("select FName from TItem where FID='3'"));

            // A JSON null is stored as SQL null, not as text.
            Assert.True(page.SimpleEdit("{\"TableName\":\"Item\",\"Fields\":{\"FSort\":null},\"Condition\":{\"FID\":\"2\"}}").success);
            Assert.Equal("1", page.Scalar("select count(1) from TItem where FID='2' and FSort is null"));
        }

        [Fact]
        public void GetBySQLMapAndExecuteBySQLMap_ProviderVariantAndParameters()
        {
            var page = TestPage.WithItems();
            string file = Path.Combine(Path.GetTempPath(), "VelvetroSQLMap.xml");
            // ByParent has one variant per provider and the PostgreSql one is used; the SqlServer
            // one would give a single row named "1". The > is escaped as &gt; inside the XML, and
            // #name# marks a parameter.
            File.WriteAllText(file, "<SQLMap><SQL Code=\"ByParent\"><SqlServer>select 1 as FName</SqlServer><PostgreSql>select FName from TItem where FParentID=#parent# and FSort&gt;=#sort# order by FSort</PostgreSql></SQL>"
                + "<SQL Code=\"Rename\">update TItem set FName=#name# where FID=#id#</SQL></SQLMap>");
            page.Module.SQLMapFullPath = file;

            // Parent 1 with sort at least 1, ordered by sort: Child A (1), then Child B (2).
            Assert.Equal("Child A,Child B", Names(page.GetBySQLMap("{\"Code\":\"ByParent\",\"Parameters\":{\"parent\":\"1\",\"sort\":1}}")));

            // A SQL element with no provider child is used as written.
            Assert.True(page.ExecuteBySQLMap("{\"Code\":\"Rename\",\"Parameters\":{\"name\":\"Mapped\",\"id\":\"4\"}}").success);
            Assert.Equal("Mapped", page.Scalar("select FName from TItem where FID='4'"));

            VelvetroReturn unknown = page.ExecuteBySQLMap("{\"Code\":\"Nope\"}");
            Assert.False(unknown.success);
            Assert.Equal("SQLMap中未找到Code为：【Nope】的配置", unknown.errors);
        }

        [Fact]
        public void PageCalls_RefuseUnsafeTextAndUnmappedTables()
        {
            var page = TestPage.WithItems();

            // A value holding a blocked keyword refuses the whole call, and the error names the
            // keyword.
            VelvetroReturn unsafeText = page.SimpleEdit("{\"TableName\":\"Item\",\"Fields\":{\"FName\":\"x\"},\"Condition\":{\"FID\":\"1 or 1=1; drop table TItem\"}}");
            Assert.False(unsafeText.success);
            Assert.Equal("检测到存在安全隐患的关键词：drop", unsafeText.errors);

            // A field name with a space is refused: the page call returns it as an error, while
            // the module call throws ArgumentException.
            Assert.StartsWith("Invalid column name.", page.NewOrEdit("{\"TableName\":\"Item\",\"NewOrEdit\":\"New\",\"Fields\":{\"Full Name\":\"x\"}}").errors);
            Assert.StartsWith("Invalid column name.", Assert.Throws<ArgumentException>(() => page.Module.GetBySimpleCondition("TItem", new Dictionary<string, object> { { "Full Name", "x" } }, null)).Message);

            // An unmapped table name fails the call but still reports hasRight as true.
            VelvetroReturn unmapped = page.ExistField("Nowhere", "FName", "x");
            Assert.False(unmapped.success);
            Assert.True(unmapped.hasRight);
            Assert.Equal("TableMapping查找失败，请核对一下TableMapping的数据", unmapped.errors);
        }
    }
}
