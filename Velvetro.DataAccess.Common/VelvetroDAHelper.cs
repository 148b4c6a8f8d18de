using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Velvetro.DataAccess.Common
{
    public class VelvetroDAHelper
    {

        public static void ListDbParamsForDate(ref IList<DbParameter> listDbParameters, string[] dateTimeFields)
        {
            foreach (var field in dateTimeFields)
            {
                // Names must match exactly, case included. Only the first match is retyped, its
                // text value converted to a date, and names absent from the list are skipped.
                var dbParam = listDbParameters.FirstOrDefault(c => c.ParameterName == field);
                if (dbParam != null)
                {
                    dbParam.DbType = DbType.DateTime;
                    dbParam.Value = Convert.ToDateTime(dbParam.Value);
                }
            }
        }
    }
}
