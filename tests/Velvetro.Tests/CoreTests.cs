/*
 * Unit tests for the core helpers, calling their public static methods with small inputs and
 * checking exact strings or values. They cover SQL condition building, trees and ID lists over
 * parent links, JSON and XML round trips, turning objects into tables, log files, configuration,
 * pinyin initials, the keyword check, and small date, enum, dictionary and path helpers. The tree
 * and JSON tests build their rows through Table. The log, config and path tests depend on files
 * and settings in the test host's base directory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Velvetro.COMMON.Core;
using Xunit;

namespace Velvetro.Tests
{
    /// <summary>The core helpers, through their public calls.</summary>
    public class CoreTests
    {
        /// <summary>
        /// Each array is one row in column order {FID, FName, FParentID, FSort}; FSort is typed int
        /// and the other three columns are strings.
        /// </summary>
        private static DataTable Table(params object[][] rows)
        {
            var dt = new DataTable();
            dt.Columns.Add("FID");
            dt.Columns.Add("FName");
            dt.Columns.Add("FParentID");
            dt.Columns.Add("FSort", typeof(int));
            foreach (object[] row in rows)
            {
                dt.Rows.Add(row);
            }
            return dt;
        }

        [Fact]
        public void ConditionHelper_EveryOperatorAndComplexModel()
        {
            // Shorthand for the literal form: the value is quoted into the SQL, with a leading
            // space before the field.
            Func<CompareOperator, string, string> sql = (op, value) => VelvetroConditionHelper.GetSimpleConditionSqlItem("F", value, op);
            // A single quote in the value is doubled, so a'b becomes 'a''b'.
            Assert.Equal(" F = 'a''b'", sql(CompareOperator.Equals, "a'b"));
            Assert.Equal(" F != 'a'", sql(CompareOperator.NotEqualTo, "a"));
            Assert.Equal(" F > 'a'", sql(CompareOperator.GreaterThan, "a"));
            Assert.Equal(" F < 'a'", sql(CompareOperator.LessThan, "a"));
            Assert.Equal(" F >= 'a'", sql(CompareOperator.GreaterThanOrEqualTo, "a"));
            Assert.Equal(" F <= 'a'", sql(CompareOperator.LessThanOrEqualTo, "a"));
            Assert.Equal(" F like '%a%'", sql(CompareOperator.Like, "a"));
            Assert.Equal(" F like 'a%'", sql(CompareOperator.StartWith, "a"));
            Assert.Equal(" F like '%a'", sql(CompareOperator.EndWith, "a"));
            // In, NotIn and BetweenAnd split the value on commas: 1,2 gives two quoted items, or
            // the two bounds of the range.
            Assert.Equal(" F in ('1','2')", sql(CompareOperator.In, "1,2"));
            Assert.Equal(" F not in ('1','2')", sql(CompareOperator.NotIn, "1,2"));
            Assert.Equal(" F between '1' and '2'", sql(CompareOperator.BetweenAnd, "1,2"));

            var like = new SimpleCondition { Field = "F", Value = "a", COperator = CompareOperator.EndWith };
            // The ref overload emits a parameter named after the field with the given prefix, here
            // :F, and moves the like pattern into the condition's Value: EndWith turns a into %a.
            Assert.Equal(" F like :F ", VelvetroConditionHelper.GetSimpleConditionSqlItem(ref like, ":"));
            Assert.Equal("%a", like.Value);
            var between = new SimpleCondition { Field = "F", Value = "1,2", COperator = CompareOperator.BetweenAnd };
            // With no prefix given the parameter is @F; for BetweenAnd only the lower bound is
            // bound, Value becoming 1, while the upper bound 2 stays a quoted literal.
            Assert.Equal(" F between @F and '2'", VelvetroConditionHelper.GetSimpleConditionSqlItem(ref between));
            Assert.Equal("1", between.Value);

            var complex = new List<ComplexModel>
            {
                new ComplexModel { Field = "A", Value = "1" },
                new ComplexModel
                {
                    JOperator = JoinOperator.OR,
                    Group = new List<ComplexModel>
                    {
                        new ComplexModel { Field = "B", Value = "2", COperator = CompareOperator.GreaterThan },
                        new ComplexModel { Field = "C", Value = "3" }
                    }
                }
            };
            // A Group becomes a parenthesized clause, and each join word is written straight after
            // the previous item with no space; C's unset JOperator gives and.
            Assert.Equal(" A = '1'or ( B > '2'and C = '3') ", ComplexModel.GetOriginalSQL(complex));
            // An empty list yields null, not an empty string.
            Assert.Null(ComplexModel.GetOriginalSQL(new List<ComplexModel>()));
        }

        [Fact]
        public void TreeAndIDs_FromParentLinks()
        {
            // Row 1 is the root with an empty parent, 2 and 3 hang under 1, and 4 under 3; 3 and 4
            // have sort 1, 2 has sort 2.
            DataTable dt = Table(new object[] { "1", "Root", "", 1 }, new object[] { "2", "Second", "1", 2 }, new object[] { "3", "First", "1", 1 }, new object[] { "4", "Leaf", "3", 1 });

            List<EasyUITreeNodeStruct> tree = VelvetroTreeHelper<EasyUITreeNodeStruct>.GetTreeData(dt, null);
            EasyUITreeNodeStruct root = Assert.Single(tree);
            Assert.Equal("Root", root.text);
            Assert.False(root.leaf);
            // Children are ordered by FSort, so 3 (sort 1) comes before 2 (sort 2) though 2 is
            // listed first.
            Assert.Equal(new[] { "3", "2" }, root.children.Select(c => c.id));
            // leaf is true for a node with no children, such as 2; the root has two and is not a
            // leaf.
            Assert.True(root.children[1].leaf);
            Assert.Equal("Leaf", root.children[0].children[0].text);
            // Each node's attributes hold the row's columns by name.
            Assert.Equal("Root", root.attributes["FName"]);

            // The given id and all its descendants: 1, its children 2 and 3, then 3's child 4.
            Assert.Equal(new[] { "1", "2", "3", "4" }, VelvetroIDsHelper.GetIDs(dt, "1"));
            // Naming FParentID gives just the rows whose parent is 1, so 4 and 1 itself are left
            // out.
            Assert.Equal(new[] { "2", "3" }, VelvetroIDsHelper.GetIDs(dt, "1", "FParentID"));
            Assert.Equal("('1','2')", VelvetroIDsHelper.GetInFormatIDs("1,2"));
            // false drops the parentheses; quotes inside values are doubled.
            Assert.Equal("'a''b','c'", VelvetroIDsHelper.GetInFormatIDs(new List<string> { "a'b", "c" }, false));
            // An empty list still gives () with parentheses and an empty string without them.
            Assert.Equal("()", VelvetroIDsHelper.GetInFormatIDs(new List<string>()));
            Assert.Equal("", VelvetroIDsHelper.GetInFormatIDs(new string[0], false));
        }

        [Fact]
        public void Json_TablesListsDictionariesAndColumnNames()
        {
            // The table name 10 is what DataTableToJson reports as totalCount.
            DataTable dt = Table(new object[] { "1", "a", null, 1 });
            dt.TableName = "10";

            // Every value is written as a string, the int FSort included, and the null FParentID
            // as an empty string.
            Assert.Equal("{\"totalCount\":10,\"data\":[{\"FID\":\"1\",\"FName\":\"a\",\"FParentID\":\"\",\"FSort\":\"1\"}]}", VelvetroJsonHelper.DataTableToJson(dt));
            // false leaves out the wrapper, giving only the row array, here empty.
            Assert.Equal("[]", VelvetroJsonHelper.DataTableToJson(Table(), false));
            var velvetro = new VelvetroReturn();
            Assert.Contains("\"totalCount\":10,", VelvetroJsonHelper.DataTableToVelvetroJson(dt, ref velvetro));
            // true wraps the list using the given total and the two property names.
            Assert.Equal("{\"total\":5,\"rows\":[1,2]}", VelvetroJsonHelper.ListToJson(new[] { 1, 2 }, 5, true, "total", "rows"));

            Assert.Equal("2", VelvetroJsonHelper.JsonToDictionary("{\"a\":\"1\",\"b\":\"2\"}")["b"]);
            // A JSON number comes back as the string 1.
            Assert.Equal("1", VelvetroJsonHelper.JsonToDictionary2("{\"a\":1}")["a"]);
            // A comma or colon inside a quoted value does not split it.
            Assert.Equal("10:30, Mon", VelvetroJsonHelper.JsonToDictionary("{\"a\": \"10:30, Mon\", \"b\": \"2\"}")["a"]);
            Assert.Empty(VelvetroJsonHelper.JsonToDictionary2("{}"));
            // The inner number comes back as an int inside nested dictionaries.
            var parsed = JSSerialize.Deserialize<dynamic>("{\"a\":{\"b\":1}}");
            Assert.Equal(1, (int)parsed["a"]["b"]);
            Assert.Equal("{\"id\":\"x\",\"n\":[1]}", JSSerialize.Serialize(new { id = "x", n = new[] { 1 } }));

            // The mapping key FNAME matches column FName regardless of case and renames it to
            // name; ColNameToUpper then upper-cases every column, giving NAME.
            VelvetroJsonHelper.ChangeColumnName(dt, new DataBaseFieldMapping(new Dictionary<string, string> { { "FNAME", "name" } }));
            VelvetroJsonHelper.ColNameToUpper(dt);
            Assert.Equal("FID,NAME,FPARENTID,FSORT", string.Join(",", dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
        }

        /// <summary>
        /// Count is a nullable int, to check that nullable properties become columns of the
        /// underlying type.
        /// </summary>
        public class Row
        {
            public string Name { get; set; }

            public int? Count { get; set; }
        }

        [Fact]
        public void LinqToDataTable_PropertiesBecomeColumns()
        {
            DataTable plain = LinqToDataTable.GetTable(new[] { new { Name = "a", Count = 1 } });
            // An anonymous type's int property becomes an int column.
            Assert.Equal(typeof(int), plain.Columns["Count"].DataType);
            Assert.Equal("a", plain.Rows[0]["Name"]);

            DataTable nullable = LinqToDataTable.ToDataTable(new[] { new Row { Name = "b" }, new Row { Name = "c", Count = 2 } });
            // int? is unwrapped, so the column is int, not Nullable<int>.
            Assert.Equal(typeof(int), nullable.Columns["Count"].DataType);
            // An unset nullable value is stored as DBNull.
            Assert.Equal(DBNull.Value, nullable.Rows[0]["Count"]);
            Assert.Equal(2, nullable.Rows[1]["Count"]);
            // A null source gives a table with no columns.
            Assert.Empty(LinqToDataTable.ToDataTable<Row>(null).Columns);
            // GetTable handles nullable properties the same way as ToDataTable.
            DataTable nullableTable = LinqToDataTable.GetTable(new[] { new Row { Name = "d" }, new Row { Name = "e", Count = 3 } });
            Assert.Equal(DBNull.Value, nullableTable.Rows[0]["Count"]);
            Assert.Equal(3, nullableTable.Rows[1]["Count"]);
        }

        [Fact]
        public void Xml_SerializesAndReadsBack()
        {
            // The XML is read back both from the string and from a UTF-8 stream.
            string xml = VelvetroXmlHelper.Serializer(typeof(PagingCondition), new PagingCondition { startIndex = 50, pageSize = 10 });

            Assert.Equal(50, ((PagingCondition)VelvetroXmlHelper.Deserialize(typeof(PagingCondition), xml)).startIndex);
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                Assert.Equal(10, ((PagingCondition)VelvetroXmlHelper.Deserialize(typeof(PagingCondition), stream)).pageSize);
            }
        }

        [Fact]
        public void Logs_WriteTheLogAndTheReturnToFiles()
        {
            var log = new VelvetroLog { ModuleName = "Module", ClassName = "Class", MethodName = "Method", LogFileName = "test_write.txt" };
            VelvetroLogHelper.WriteLog(log, "note");
            // The log goes to LogDirectory under LogFileName, with the module, method and remark
            // each after its label.
            string text = File.ReadAllText(log.LogDirectory + "test_write.txt");
            Assert.Contains("功能模块名：Module", text);
            Assert.Contains("方法名：Method", text);
            Assert.Contains("Remark：note", text);

            VelvetroLogHelper.WriteVelvetroReturnLog(new VelvetroReturn { errors = "boom", totalCount = 3 }, "", "test_return.txt");
            // With an empty second argument the file goes to LogfileDirectory, its name prefixed
            // with VelvetroReturn_.
            string returned = File.ReadAllText(VelvetroLogHelper.LogfileDirectory + "VelvetroReturn_test_return.txt");
            Assert.Contains("Errors:boom", returned);
            Assert.Contains("TotalCount：3", returned);
        }

        [Fact]
        public void Config_ConnectionProviderAndAppSettings()
        {
            // The test host's config must hold DefaultConnectionString on the Npgsql provider for
            // a velvetro database, and an appSetting VelvetroPageNS.
            Assert.Contains("Database=velvetro", VelvetroConfigHelper.GetConnectionString("DefaultConnectionString"));
            Assert.Equal("Npgsql", VelvetroConfigHelper.GetProviderName("DefaultConnectionString"));
            // The first-or-default lookups resolve to that same entry.
            Assert.Equal(VelvetroConfigHelper.GetConnectionString("DefaultConnectionString"), VelvetroConfigHelper.GetFirstOrDefaultConnectionString());
            Assert.Equal("Npgsql", VelvetroConfigHelper.GetFirstOrDefaultProviderName());
            // An unknown name gives null, not an exception.
            Assert.Null(VelvetroConfigHelper.GetConnectionString("Missing"));
            Assert.Equal("Velvetro.Pages", VelvetroConfigHelper.GetAppSettingValue("VelvetroPageNS"));
        }

        [Fact]
        public void FirstLetter_PinyinInitials()
        {
            // Each character gives the capital initial of its pinyin.
            Assert.Equal("ZGSH", FirstLetter.GetFirstLetters("中国上海"));
        }

        [Fact]
        public void CheckSafe_RefusesAKeywordBetweenSpaces()
        {
            // The keyword is reported in lower case though the input has DELETE, so matching
            // ignores case; here it stands between spaces.
            Exception refused = Assert.Throws<Exception>(() => CheckSafe.Validate("x' OR 1=1; DELETE from T"));
            Assert.Equal("检测到存在安全隐患的关键词：delete", refused.Message);
            // Plain JSON with no keyword between spaces passes without throwing.
            CheckSafe.Validate("{\"FName\":\"android\"}");
        }

        [Fact]
        public void SmallHelpers_DatesEnumsDictionariesAndPaths()
        {
            Assert.Equal("星期一", VelvetroDateHelper.GetCNDayOfWeek(DayOfWeek.Monday));
            // Sunday is 星期天, not 星期日; a prefix argument replaces 星期, giving 周日.
            Assert.Equal("星期天", VelvetroDateHelper.GetCNDayOfWeek(DayOfWeek.Sunday));
            Assert.Equal("周日", VelvetroDateHelper.GetCNDayOfWeek(DayOfWeek.Sunday, "周"));
            Assert.Equal(DateTime.Now.ToString("yyyy"), VelvetroDateHelper.GetNowDateTime("yyyy"));

            Assert.Equal("BetweenAnd", VelvetroEnumHelper.GetName(CompareOperator.BetweenAnd));
            // GetValue gives the underlying number, 11 for BetweenAnd.
            Assert.Equal(11, VelvetroEnumHelper.GetValue(CompareOperator.BetweenAnd));

            var first = new Dictionary<string, object> { { "a", 1 }, { "b", 2 } };
            // Keys join with the given separator; an empty dictionary gives an empty string
            // whatever the value type.
            Assert.Equal("a|b", VelvetroDictionaryHelper<string>.GetDictionaryKeys(first, "|"));
            Assert.Equal("", VelvetroDictionaryHelper<string>.GetDictionaryKeys(new Dictionary<string, object>()));
            Assert.Equal("", VelvetroDictionaryHelper<int>.GetDictionaryKeys(new Dictionary<string, int>()));
            // On a duplicate key the second dictionary wins, so b becomes 3; the keys stay in
            // order a, b, c.
            Dictionary<string, object> merged = VelvetroDictionaryHelper<string>.MergeTwoDicts(first, new Dictionary<string, object> { { "b", 3 }, { "c", 4 } });
            Assert.Equal("a=1,b=3,c=4", string.Join(",", merged.Select(p => p.Key + "=" + p.Value)));

            // Outside a web request the leading slash is dropped and the path is joined under the
            // app base directory with a backslash.
            string path = VelvetroPathHelper.MapPath("/SQLMap/Map.xml");
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"SQLMap\Map.xml"), path);
            Assert.False(VelvetroPathHelper.ExistFile(path));
            // With true, a missing file throws with the given message instead of returning false.
            Assert.Equal("缺少", Assert.Throws<Exception>(() => VelvetroPathHelper.ExistFile(path, true, "缺少")).Message);
        }
    }
}
