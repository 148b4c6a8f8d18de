using Velvetro.COMMON.Core;
using Velvetro.COMMON.Module;
using Velvetro.COMMON.Page;
using Velvetro.DataAccess.OutInterface;

namespace Velvetro.Pages.Demo
{
    /// <summary>
    /// The site's module: the connection is web.config's DefaultConnectionString.
    /// </summary>
    public class DemoModule : VelvetroModuleHelper
    {
        public DemoModule()
        {
            SQLMapFullPath = VelvetroPathHelper.MapPath("~/SQLMap/VelvetroSQLMap.xml");
        }
    }

    /// <summary>
    /// The site's page: Ajax.ashx?mn=Demo&amp;cn=DemoPage&amp;mn2=GetAll&amp;tableName=Demo
    /// </summary>
    public class DemoPage : VelvetroPageHelper
    {
        private readonly DemoModule module = new DemoModule();

        public override IPageCommon pageCommon
        {
            get { return module; }
        }
    }
}
