using Velvetro.COMMON.Module;
using Velvetro.COMMON.Page;
using Velvetro.DataAccess.OutInterface;

namespace Velvetro.Tests
{
    /// <summary>A module configured from App.config's DefaultConnectionString.</summary>
    public class TestModule : VelvetroModuleHelper
    {
    }

    /// <summary>A page over the test module, as a site's page joins the two.</summary>
    public class TestPage : VelvetroPageHelper
    {
        private readonly TestModule module = new TestModule();

        public TestModule Module { get { return module; } }

        public override IPageCommon pageCommon { get { return module; } }
    }
}
