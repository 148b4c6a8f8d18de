/*
 * Holds one node of a tree as string and bool properties plus a list of child nodes of the same
 * type, so a whole tree nests under a list of roots. The constructor gives every node an empty
 * children list and an empty dict, and VelvetroTreeHelper fills these from table rows. It also
 * sets leaf from the final child count and replaces dict with one entry per source column.
 */
using System.Collections.Generic;
namespace Velvetro.COMMON.Core {
	/// <summary>树节点结构类型</summary>
	public class TreeNodeStruct{
		#region =====================【_属性字段】
		private string _id;//ID
		/// <summary>ID</summary>
		public string id { get { return this._id; } set { this._id = value; } }

		private string _text;//显示名称
		/// <summary>显示名称</summary>
		public string text { get { return this._text; } set { this._text = value; } }

		private string _value;//Value
		/// <summary>Value</summary>
		public string value { get { return this._value; } set { this._value = value; } }

		/// <summary>
		/// The class never derives this from children; the tree helper sets it after filling
		/// children, so a node built by hand stays false until set.
		/// </summary>
		private bool _leaf;//是否叶子节点
		/// <summary>是否叶子节点</summary>
		public bool leaf { get { return this._leaf; } set { this._leaf = value; } }

		private string _sort;//排序字段
		/// <summary>排序字段</summary>
		public string sort { get { return this._sort; } set { this._sort = value; } }

		private string _level;//级别
		/// <summary>级别</summary>
		public string level { get { return this._level; } set { this._level = value; } }

		private string _parentID;//父ID
		/// <summary>父ID</summary>
		public string parentID { get { return this._parentID; } set { this._parentID = value; } }

		private string _code;//编码
		/// <summary>编码</summary>
		public string code { get { return this._code; } set { this._code = value; } }

		private string _remark;//备注
		/// <summary>备注</summary>
		public string remark { get { return this._remark; } set { this._remark = value; } }

		private string _iconCls;//加载图标
		/// <summary>加载图标</summary>
		public string iconCls { get { return this._iconCls; } set { this._iconCls = value; } }

		private string _cls;//样式
		/// <summary>样式</summary>
		public string cls { get { return this._cls; } set { this._cls = value; } }

		private bool _isChecked;//是否勾选（checkbox）
		/// <summary>是否勾选（checkbox）</summary>
		public bool isChecked { get { return this._isChecked; } set { this._isChecked = value; } }

		/// <summary>
		/// The tree helper only appends to this list, so it relies on the constructor having
		/// created it.
		/// </summary>
		private List<TreeNodeStruct> _children;//子节点集合
		/// <summary>子节点集合</summary>
		public List<TreeNodeStruct> children { get { return this._children; } set { this._children = value; } }

		/// <summary>
		/// Values placed here by the tree helper are the string forms of every column of the source
		/// row.
		/// </summary>
		private Dictionary<string, object> _dict;//其他信息
		/// <summary>其他信息</summary>
		public Dictionary<string, object> dict { get { return this._dict; } set { this._dict = value; } }
		#endregion

		/// <summary>
		/// Both collections are created here so that code adding children or extra values needs no
		/// null check.
		/// </summary>
		public TreeNodeStruct() {
			this.children = new List<TreeNodeStruct>();
			this.dict = new Dictionary<string, object>();
		}
	}//class_end
}//ns_end
