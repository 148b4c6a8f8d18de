/*
 * Bundles one command's text, parameter list, command type and an integer ID as public fields.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Velvetro.DataAccess.Common
{
    public class TransMultiPara
    {
        public int ID;
        public string cmdText;
        public IList<DbParameter> cmdParams;
        /// <summary>
        /// Defaults to Text, so cmdText is treated as a SQL statement unless changed.
        /// </summary>
        public CommandType commandType = CommandType.Text;
    }
}
