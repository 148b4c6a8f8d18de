/*
 * Builds a nested list of tree nodes from a flat DataTable in which each row names its parent by
 * ID. GetTreeData selects root rows, whose parent column is null or equals the mapping's root
 * value, turns each into a node with CreateNode and calls FillChildren. That method selects rows
 * whose parent column equals the current row's ID and recurses on each. Siblings at every level
 * are sorted by the mapping's sort field and direction, and a node's leaf flag is set once its
 * children are filled.
 */
using System;
using System.Data;
using System.Collections.Generic;
namespace Velvetro.COMMON.Core {
	public class VelvetroTreeHelper<T> where T : TreeNodeStruct, new() {

		/// <summary>从树组中的DataTable类型数据，获取Tree数据</summary>
		public static List<T> GetTreeData(DataTable dt, TreeNodeMapping mapping) {
			// A null mapping is replaced by a default TreeNodeMapping, whose field names then
			// decide which columns are read.
			if(mapping == null) mapping = new TreeNodeMapping();
			List<T> list = new List<T>();
			// An empty table returns an empty list, which also keeps the Rows[0] checks below and
			// in FillChildren from running on no rows.
			if(dt.Rows.Count == 0) return list;
			//获取所有根节点（ParentIDField 为null 或 RootParentIDValue）
			string filter = String.Format("{0} is null or {0}='{1}'", mapping.ParentIDField, mapping.RootParentIDValue);
			// When the first row's parent value is a string, both sides are compared as strings;
			// with field PID and root value 0 the filter reads Convert(PID,'System.String') is
			// null or Convert(PID,'System.String')='0'.
			if(dt.Rows[0][mapping.ParentIDField].GetType() == typeof(string)) {
				filter = String.Format("Convert({0},'System.String') is null or Convert({0},'System.String')='{1}'", mapping.ParentIDField, mapping.RootParentIDValue);
			}
			//按sort字段和sort方向排序
			DataRow[] rootRows = dt.Select(filter, mapping.SortField + " " + mapping.SortDirection);
			//遍历所有根节点
			foreach(DataRow rootRow in rootRows) {
				var rootNode = CreateNode(rootRow, mapping);//用DataRow中的值生成相应 根TreeNode
				list.Add(rootNode);
				FillChildren(rootRow, rootNode, dt, mapping);//递归调用方法
				// Set only after FillChildren, because only then is the child count final.
				rootNode.leaf = rootNode.children.Count == 0;
			}//loop_end
			return list;//返回树数据
		}//method_end

		/// <summary>配置Node类型</summary>
		private static T CreateNode(DataRow row, TreeNodeMapping mapping) {
			// Every column is copied in string form, whatever the mapping uses; a DBNull value
			// becomes an empty string.
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach(DataColumn col in row.Table.Columns) {
				dict.Add(col.ColumnName, row[col].ToString());
			}
			DataColumnCollection columns = row.Table.Columns;
			// A mapped field absent from the table yields an empty string instead of throwing, and
			// present values become strings by concatenation with "".
			var node = new T {
				id = !columns.Contains(mapping.IDField) ? "" : "" + row[mapping.IDField],
				text = !columns.Contains(mapping.TextField) ? "" : "" + row[mapping.TextField],
				sort = !columns.Contains(mapping.SortField) ? "" : "" + row[mapping.SortField],
				remark = !columns.Contains(mapping.RemarkField) ? "" : "" + row[mapping.RemarkField],
				level = !columns.Contains(mapping.LevelField) ? "" : "" + row[mapping.LevelField],
				value = !columns.Contains(mapping.ValueField) ? "" : "" + row[mapping.ValueField],
				code = !columns.Contains(mapping.CodeField) ? "" : "" + row[mapping.CodeField],
			};
			node.dict = dict;
			return node;
		}//method_end

		/// <summary>递归获取所有子节点（调用工具方法）</summary>
		private static void FillChildren(DataRow parentRow, T parentNode, DataTable dt, TreeNodeMapping mapping) {
			// Children are matched by this row's ID value; a row with ID 5 and field PID gives the
			// filter PID='5'.
			string filter = String.Format("{0}='{1}'", mapping.ParentIDField, parentRow[mapping.IDField]);
			if(dt.Rows[0][mapping.ParentIDField].GetType() == typeof(string)) {
				filter = String.Format("Convert({0},'System.String')='{1}'", mapping.ParentIDField, parentRow[mapping.IDField]);
			}
			//按sort字段和sort方向排序
			DataRow[] childRows = dt.Select(filter, mapping.SortField + " " + mapping.SortDirection);
			foreach(DataRow childRow in childRows) {
				T childNode = CreateNode(childRow, mapping);//用DataRow中的值生成相应 子TreeNode
				parentNode.children.Add(childNode);
				FillChildren(childRow, childNode, dt, mapping);
				// Set after the child's own subtree is built, so flags are settled bottom-up.
				childNode.leaf = childNode.children.Count == 0;
			}//loop_end
		}//method_end
	}//class_end
}//ns_end
