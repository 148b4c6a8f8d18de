using Velvetro.COMMON.Module;
using Velvetro.COMMON.Page;
using Velvetro.DataAccess.OutInterface;
using Xunit;

// The tests share one database.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Velvetro.Tests
{
    /// <summary>A module configured from App.config's DefaultConnectionString.</summary>
    public class TestModule : VelvetroModuleHelper
    {
    }

    /// <summary>A page over the test module, as a site's page joins the two.</summary>
    public class TestPage : VelvetroPageHelper
    {
        public readonly TestModule Module = new TestModule();

        public override IPageCommon pageCommon { get { return Module; } }

        /// <summary>
        /// A new page over a new TItem table, mapped as "Item": a root 1 with children 2 and 3, and 4 under 2.
        /// </summary>
        public static TestPage WithItems()
        {
            var page = new TestPage();
            page.Run("drop table if exists TItem",
                "create table TItem (FID varchar(36), FName varchar(50), FParentID varchar(36), FSort int, FCode varchar(20), FIsDeleted varchar(10) default '0', FDate timestamp)",
                "insert into TItem (FID, FName, FParentID, FSort, FCode) values ('1','Root',null,1,'01'), ('2','Child A','1',1,'0101'), ('3','Child B','1',2,'0102'), ('4','Grandchild','2',1,'010101')",
                "delete from TTableMapping where FMappingName='Item'",
                "insert into TTableMapping values ('Item','TItem')");
            return page;
        }

        public void Run(params string[] sql)
        {
            foreach (string statement in sql)
            {
                Module.DB.ExecuteNonQuery(statement);
            }
        }

        public string Scalar(string sql)
        {
            return "" + Module.DB.ExecuteScalar(sql);
        }
    }
}
