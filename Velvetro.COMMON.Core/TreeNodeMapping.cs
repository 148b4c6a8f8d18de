/*
 * Holds the column names used to describe tree nodes, plus a sort direction and a root parent ID
 * value. Each is a plain get/set over a private field, and the constructor gives every one a
 * default, so an instance is complete as soon as it is created. Callers change only the entries
 * whose names differ from the defaults.
 */
namespace Velvetro.COMMON.Core
{
    ///<summary>
    /// TreeNodeMapping
    ///</summary>
    public class TreeNodeMapping
    {
        #region 构造函数
        /// <summary>
        /// Each default column name is the concept with an F prefix, for example the parent ID maps
        /// to FParentID and the sort key to FSort.
        /// </summary>
        public TreeNodeMapping()
        {
              IDField = "FID";
              TextField = "FName";
              ValueField = "FValue";
              ParentIDField = "FParentID";
              SortField = "FSort";
              // SortDirection is a free string; nothing here restricts it to ASC or DESC.
              SortDirection = "ASC";
              LevelField = "FLevel";
              CodeField = "FCode";
              RemarkField = "FRemark";
              // Unlike the other entries this one holds a value, not a column name, and it
              // defaults to an empty string rather than null.
              RootParentIDValue="";
        }
        #endregion

        #region 私有变量
        /// <summary>
        /// These ten fields would start null, but the constructor assigns each one before the
        /// instance can be used.
        /// </summary>
        string _IDField;
        string _TextField;
        string _ValueField;
        string _ParentIDField;
        string _SortField;
        string _SortDirection;
        string _LevelField;
        string _CodeField;
        string _RemarkField;
        string _RootParentIDValue;
        #endregion

        #region 对象实体属性
        /// <summary>
        /// IDField
        /// </summary>
        public string IDField
        {
            get { return _IDField; }
            set { _IDField = value; }
        }
        /// <summary>
        /// TextField
        /// </summary>
        public string TextField
        {
            get { return _TextField; }
            set { _TextField = value; }
        }
        /// <summary>
        /// ValueField
        /// </summary>
        public string ValueField
        {
            get { return _ValueField; }
            set { _ValueField = value; }
        }

        /// <summary>
        /// ParentIDField
        /// </summary>
        public string ParentIDField
        {
            get { return _ParentIDField; }
            set { _ParentIDField = value; }
        }

        /// <summary>
        /// SortField
        /// </summary>
        public string SortField
        {
            get { return _SortField; }
            set { _SortField = value; }
        }
        /// <summary>
        /// 排序字方向
        /// </summary>
        public string SortDirection
        {
            get { return _SortDirection; }
            set { _SortDirection = value; }
        }
        /// <summary>
        /// 层次字段
        /// </summary>
        public string LevelField
        {
            get { return _LevelField; }
            set { _LevelField = value; }
        }

        /// <summary>
        /// CodeField, RemarkField and RootParentIDValue have no summaries, but they work like the
        /// properties above and default to FCode, FRemark and an empty string.
        /// </summary>
        public string CodeField
        {
            get { return _CodeField; }
            set { _CodeField = value; }
        }
        public string RemarkField
        {
            get { return _RemarkField; }
            set { _RemarkField = value; }
        }
        public string RootParentIDValue
        {
            get { return _RootParentIDValue; }
            set { _RootParentIDValue = value; }
        }
        #endregion
    }

}
