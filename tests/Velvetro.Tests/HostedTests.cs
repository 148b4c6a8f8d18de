/*
 * Runs the example site in process: ExampleSite finds the repository root, loads demo.sql into the
 * test database and hosts example/web through WebHost, and Ajax sends a query to Ajax.ashx for
 * DemoPage and parses the JSON reply into a dictionary. xUnit's class fixture shares one
 * ExampleSite across HostedTests, so the demo data loads once and later tests see the rows earlier
 * ones add. One test hosts a temporary site to call a method in its bin dll by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Hosting;
using Velvetro.COMMON.Core;
using Velvetro.Stubs;
using Xunit;

namespace Velvetro.Tests
{
    /// <summary>The example site (example/web) hosted through the web-server stand-in, on example/demo.sql.</summary>
    public class ExampleSite
    {
        public readonly string Root;

        public readonly WebHost Host;

        public ExampleSite()
        {
            Root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(Root, "example", "web")))
            {
                // TrimEnd drops the trailing separator first, so GetDirectoryName moves up one
                // folder rather than returning the same one.
                Root = Path.GetDirectoryName(Root.TrimEnd(Path.DirectorySeparatorChar));
            }
            // Loaded through the test connection before hosting, so the site starts on the demo
            // rows.
            new TestModule().DB.ExecuteNonQuery(File.ReadAllText(Path.Combine(Root, "example", "demo.sql")));
            Host = WebHost.Create(Path.Combine(Root, "example", "web"));
        }

        public Dictionary<string, object> Ajax(string query, string cookie = null)
        {
            // mn and cn select the Demo module and the DemoPage class; the caller's query adds mn2
            // for the method and its arguments.
            return JSSerialize.Deserialize<Dictionary<string, object>>(Host.Process("Ajax.ashx", "mn=Demo&cn=DemoPage&" + query, cookie));
        }
    }

    public class HostedTests : IClassFixture<ExampleSite>
    {
        /// <summary>
        /// A session cookie with no live session behind it, so the server opens a new session while
        /// the cookie is present, which CheckRight treats as expired.
        /// </summary>
        private const string Expired = "ASP.NET_SessionId=expiredsessionid000000000";

        private readonly ExampleSite site;

        public HostedTests(ExampleSite site)
        {
            this.site = site;
        }

        [Fact]
        public void AjaxDispatch_RowsAsJsonEasyUIFormAndErrors()
        {
            Dictionary<string, object> rows = site.Ajax("mn2=GetAll&tableName=Demo");
            Assert.Equal(true, rows["success"]);
            // Numbers come back as int; the demo data holds three rows.
            Assert.Equal(3, rows["totalCount"]);
            // PostgreSQL returns unquoted column names in lower case, hence fname.
            Assert.Equal("Alpha", ((Dictionary<string, object>)((System.Collections.IList)rows["data"])[0])["fname"]);

            // dataSign=EasyUI names the reply's keys total and rows; ordering by FSort desc puts
            // Gamma first.
            Dictionary<string, object> easyUI = site.Ajax("mn2=GetPagingDataByCondition&dataSign=EasyUI&page=1&rows=10&data=" + Uri.EscapeDataString("{\"TableName\":\"Demo\",\"OrderFields\":\"FSort desc\"}"));
            Assert.Equal(3, easyUI["total"]);
            Assert.Equal("Gamma", ((Dictionary<string, object>)((System.Collections.IList)easyUI["rows"])[0])["fname"]);

            Dictionary<string, object> created = site.Ajax("mn2=SimpleNew&data=" + Uri.EscapeDataString("{\"TableName\":\"Demo\",\"Fields\":{\"FName\":\"Delta\"}}"));
            Assert.Equal(true, created["success"]);
            // 36 characters, the length of a hyphenated GUID.
            Assert.Equal(36, ((string)created["id"]).Length);

            Dictionary<string, object> failed = site.Ajax("mn2=GetAll&tableName=Nowhere");
            Assert.Equal(false, failed["success"]);
            // A failure gives success false, with the inner message at the end of errors.
            Assert.EndsWith("内部错误为：TableMapping查找失败，请核对一下TableMapping的数据", (string)failed["errors"]);

            // A method outside the reply contract (here the module's int count) is refused before it runs.
            var notPage = JSSerialize.Deserialize<Dictionary<string, object>>(site.Host.Process("Ajax.ashx", "mn=Demo&cn=DemoModule&mn2=GetCountByCondition&data=x", null));
            Assert.Equal("不符合规范：业务逻辑层的方法必须统一返回DataTable、VelvetroReturn、string之间的一种", notPage["errors"]);
        }

        [Fact]
        public void CheckRight_RefusesAnExpiredSessionOnEveryReply()
        {
            string expiredMessage = VelvetroKnowErrorMsg.dictErrors[VelvetroKnowErrors.SessionExpired];

            // The DataTable reply and the VelvetroReturn reply both end with hasRight false and
            // the session-expired message, and no data.
            Dictionary<string, object> table = site.Ajax("mn2=GetAll&tableName=Demo", Expired);
            Assert.Equal(false, table["hasRight"]);
            Assert.Equal(expiredMessage, table["errors"]);
            Assert.Null(table["data"]);

            Dictionary<string, object> reply = site.Ajax("mn2=GetCountByCondition&data=" + Uri.EscapeDataString("{\"TableName\":\"Demo\",\"Condition\":{\"FName\":\"Alpha\"}}"), Expired);
            Assert.Equal(false, reply["hasRight"]);
            Assert.Equal(expiredMessage, reply["errors"]);

            // Without the cookie the same call has the right.
            Assert.Equal(true, site.Ajax("mn2=GetAll&tableName=Demo")["hasRight"]);
        }

        [Fact]
        public void ExecuteMethod_CallsAMethodInTheSitesBinDll()
        {
            // Overwriting with true lets a rerun reuse the folder.
            string web = Path.Combine(Path.GetTempPath(), "velvetro-reflection-site");
            Directory.CreateDirectory(Path.Combine(web, "bin"));
            foreach (string dll in new[] { "Velvetro.Tests.dll", "Velvetro.COMMON.Core.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll), Path.Combine(web, "bin", dll), true);
            }

            // InSite runs inside the hosted site, so ExecuteMethod looks for the dll in that
            // site's bin.
            var inSite = (InSite)ApplicationHost.CreateApplicationHost(typeof(InSite), "/", web);

            Assert.Equal("Hello, Velvetro", inSite.Execute("Velvetro.Tests.dll"));
            // InSite returns the message text instead of throwing across the application boundary.
            Assert.Equal("dll文件【Missing.dll】不存在", inSite.Execute("Missing.dll"));
        }
    }

    /// <summary>Runs ExecuteMethod inside a hosted site.</summary>
    public class InSite : MarshalByRefObject
    {
        public object Execute(string dllName)
        {
            try
            {
                // Arguments are given by parameter name, so name receives Velvetro.
                return VelvetroReflectionHelper.ExecuteMethod(dllName, "Velvetro.Tests.Greeter", "Hello", new Dictionary<string, object> { { "name", "Velvetro" } });
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }

    public class Greeter
    {
        public string Hello(string name)
        {
            return "Hello, " + name;
        }
    }
}
