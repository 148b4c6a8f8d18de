namespace Velvetro.DataAccess.Common
{
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Linq;

    /// <summary>
    /// One SQL read from a SQLMap file, with its #name# parameters.
    /// </summary>
    public class SQLMapCommandInfo
    {
        public SQLMapCommandInfo()
        {
            this.ParaNames = new List<string>();
        }

        /// <summary>
        /// The SQL as configured, with #name# parameters.
        /// </summary>
        public string ConfigSQL { get; set; }

        /// <summary>
        /// The SQL with each #name# turned into the provider's parameter.
        /// </summary>
        public string TransferedSQL { get; set; }

        /// <summary>
        /// The parameter names in the order they stand in the SQL.
        /// </summary>
        public List<string> ParaNames { get; set; }

        /// <summary>
        /// One parameter per distinct name, with the value given for it.
        /// </summary>
        public List<DbParameter> GetDbParameters(Dictionary<string, object> parameters, DbUtility db)
        {
            List<DbParameter> list = new List<DbParameter>();
            foreach (string name in this.ParaNames.Distinct())
            {
                list.Add(db.CreateDbParameter(name, parameters[name]));
            }
            return list;
        }
    }
}
