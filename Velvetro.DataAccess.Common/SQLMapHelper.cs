/*
 * Looks up a SQL statement by its Code attribute in an XML map file and turns #name# placeholders
 * into provider-style bind parameters. The file is reloaded on each call, the first matching SQL
 * element wins, and its text is kept as ConfigSQL while TransferedSQL holds the rewritten form.
 */
using System;
using System.Xml;
using Velvetro.COMMON.Core;

namespace Velvetro.DataAccess.Common
{
    public class SQLMapHelper
    {

        public static SQLMapCommandInfo GetByCode(string sqlMapFileFullPath, string code,
            DbProviderType dbProviderType = DbProviderType.Oracle)
        {
            var sqlInfo = new SQLMapCommandInfo();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // 加载XML文件
            xmlDoc.Load(sqlMapFileFullPath);
            //获取根节点
            XmlElement xmlRoot = xmlDoc.DocumentElement;
            XmlNode sqlNode = null;
            // A null code only matches an empty Code attribute.
            var searchCode = code ?? string.Empty;
            foreach (XmlNode node in xmlRoot.SelectNodes("//SQL"))
            {
                if (node.Attributes != null && node.Attributes["Code"] != null && node.Attributes["Code"].Value == searchCode)
                {
                    sqlNode = node;
                    break;
                }
            }
            if (sqlNode == null) throw new Exception("SQLMap中未找到Code为：【" + code + "】的配置");
            // A single child is taken as provider-neutral text; otherwise the child element named
            // after the provider supplies the SQL.
            if (sqlNode.ChildNodes.Count == 1)
            {
                sqlInfo.ConfigSQL = sqlNode.InnerText;
            }
            else
            {
                sqlInfo.ConfigSQL = (sqlNode.SelectSingleNode(VelvetroEnumHelper.GetName(dbProviderType)).InnerText);
            }
            sqlInfo.TransferedSQL = sqlInfo.ConfigSQL;


            var paraPrefix = dbProviderType == DbProviderType.Oracle ? ":" : "@";
            // Placeholder names fall at odd indexes: "id=#Id#" splits to ["id=", "Id", ""], so
            // Oracle gets "id=:Id"; repeats are listed again.
            var paraArray = sqlInfo.ConfigSQL.Split('#');
            for (var i = 1; i < paraArray.Length; i += 2)
            {
                sqlInfo.ParaNames.Add(paraArray[i]);
                sqlInfo.TransferedSQL = sqlInfo.TransferedSQL.Replace("#" + paraArray[i] + "#", paraPrefix + paraArray[i]);
            }
            return sqlInfo;
        }
    }
}
