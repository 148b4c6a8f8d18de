using System.Data;
using Xunit;

namespace Velvetro.Tests
{
    public class PageTests
    {
        [Fact]
        public void GetAll_ReadsBackTheRows()
        {
            var page = new TestPage();
            var db = page.Module.DB;
            db.ExecuteNonQuery("drop table if exists TPageAll");
            db.ExecuteNonQuery("create table TPageAll (FID varchar(36), FName varchar(50))");
            db.ExecuteNonQuery("insert into TPageAll values ('1','a'),('2','b')");
            db.ExecuteNonQuery("delete from TTableMapping where FMappingName='PageAll'");
            db.ExecuteNonQuery("insert into TTableMapping values ('PageAll','TPageAll')");

            DataTable dt = page.GetAll("PageAll");

            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("b", dt.Select("FID='2'")[0]["FName"]);
        }
    }
}
