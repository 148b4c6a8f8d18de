namespace Velvetro.DataAccess.Common
{
    using Velvetro.DataAccess.OutInterface;

    /// <summary>
    /// 数据访问公共处理类
    /// </summary>
    public partial class DACommon : IDACommon, ICRUD, IExistField, ISort
    {
    }
}
