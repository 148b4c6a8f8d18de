namespace Velvetro.COMMON.Core 
{
    /// <summary>
    /// 比较运算符
    /// </summary>
    public enum CompareOperator
    {
        /// <summary>
        /// 等于
        /// </summary>
        Equals = 0,
        /// <summary>
        /// 不等于
        /// </summary>
        NotEqualTo = 1,
        /// <summary>
        /// 大于
        /// </summary>
        GreaterThan = 2,
        /// <summary>
        /// 小于
        /// </summary>
        LessThan = 3,
        ///<summary>
        /// 大于等于
        /// </summary>
        GreaterThanOrEqualTo = 4,
        /// <summary>
        /// 小于等于
        /// </summary>
        LessThanOrEqualTo = 5,
        /// <summary>
        /// 包含
        /// </summary>
        Like = 6,
        /// <summary>
        /// 以...起始
        /// </summary>
        StartWith = 7,
        /// <summary>
        /// 以...结束
        /// </summary>
        EndWith = 8,
        /// <summary>
        /// 在...中
        /// </summary>
        In = 9,
        /// <summary>
        /// 不在...中
        /// </summary>
        NotIn = 10,
        /// <summary>
        /// 在...与...之间
        /// </summary>
        BetweenAnd = 11
    }

    /// <summary>
    /// 逻辑运算符
    /// </summary>
    public enum JoinOperator
    {
        /// <summary>
        /// AND is the zero value, so a default JoinOperator joins with AND. The values are
        /// explicit, so integer casts keep their meaning if members are reordered.
        /// </summary>
        AND = 0,
        OR = 1
    }

    /// <summary>
    /// 已知错误类型
    /// </summary>
    public enum VelvetroKnowErrors
    {
        /// <summary>
        /// 未知错误
        /// </summary>
        Unkown = 100,
        /// <summary>
        ///  没有权限
        /// </summary>
        HasNoRight = 101,
        /// <summary>
        ///  会话过期
        /// </summary>
        SessionExpired = 102,
    }
}
