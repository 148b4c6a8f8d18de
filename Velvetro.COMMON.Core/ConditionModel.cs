/*
 * Holds a name, a second name string and an array of IDs, each a plain get/set with no default, so
 * each starts null.
 */
namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// 数据条件(数据查询，统计时作最基本的查询条件)
    /// </summary> 
    public class ConditionModel
    {
        public string Name
        {
            get;
            set;
        }

        public string NameSign
        {
            get;
            set;
        }

        public string[] IDs
        {
            get;
            set;
        }
    }
}
