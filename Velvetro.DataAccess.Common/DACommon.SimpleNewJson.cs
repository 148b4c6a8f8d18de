/*
 * Builds and inserts a new record from a JSON request: it resolves the table name, makes sure the
 * ID field has a value, and splits the FnFields and MaxCodeFields entries out of Fields into their
 * own maps. The four-argument SimpleNew overload then receives the table, the remaining fields and
 * both maps.
 */
using System;
using System.Collections.Generic;
using Velvetro.COMMON.Core;
using Velvetro.DataAccess.OutInterface;

namespace Velvetro.DataAccess.Common
{
    public partial class DACommon : IDACommon, ICRUD, IExistField, ISort
    {
        #region 公用方法 SimpleNew

        public string SimpleNew(string data)
        {
            CheckSafe.Validate(data);
            dynamic d = JSSerialize.Deserialize<dynamic>(data);
            string tableName = "" + d["TableName"];
            tableName = GetTableName(tableName);

            dynamic fieldsObject = d["Fields"];

            // The ID column defaults to FID unless the request names one in IDField.
            string key = "FID";
            //设定ID
            if (d.ContainsKey("IDField"))
            {
                key = d["IDField"] + "";
            }
            if (!fieldsObject.ContainsKey(key))
            {
                fieldsObject.Add(key, Guid.NewGuid() + "");
            }
            else
            {
                // An empty ID counts as unset, so it is replaced with a new GUID.
                if (fieldsObject[key] == "")
                {
                    fieldsObject[key] = Guid.NewGuid() + "";
                }
            }


            Dictionary<string, string> fnField = null;
            if (d.ContainsKey("FnFields"))
            {
                // Names are comma-separated, and a repeated name makes Dictionary.Add throw.
                string[] vals = ("" + d["FnFields"]).Split(',');
                fnField = new Dictionary<string, string>();
                for (int i = 0; i < vals.Length; i++)
                {
                    fnField.Add(vals[i], fieldsObject[vals[i]] + "");
                    // Each listed field is removed from Fields, so the overload sees it only
                    // through this map.
                    fieldsObject.Remove(vals[i]);
                }
            }
            Dictionary<string, string> codeField = null;
            if (d.ContainsKey("MaxCodeFields"))
            {
                string[] vals = ("" + d["MaxCodeFields"]).Split(',');
                codeField = new Dictionary<string, string>();
                for (int i = 0; i < vals.Length; i++)
                {
                    codeField.Add(vals[i], fieldsObject[vals[i]] + "");
                    fieldsObject.Remove(vals[i]);
                }
            }
            string newId = SimpleNew(tableName, fieldsObject, fnField, codeField);
            // The ID held in the fields is returned; when the ID field was itself a MaxCodeFields
            // entry, its generated number is the ID.
            return fieldsObject.ContainsKey(key) ? "" + fieldsObject[key] : newId;
        }
        #endregion
    }
}
