/*
 * Dispatches an HTTP request to a business method chosen by request values through reflection. The
 * namespace prefix comes from configuration and defaults to "Velvetro.Pages"; mn names a module,
 * cn a class and mn2 the method. The static constructor caches referenced assemblies matching the
 * prefix. GetAssembly adds assemblies found under the ASP.NET code-generation directory, guarded
 * by a lock. GetResponse fills arguments from request values, invokes the method and turns a
 * DataTable, VelvetroReturn or string result into a JSON string; any exception becomes a
 * serialized VelvetroReturn carrying the error text. SortModel holds table, key, sort and filter
 * names and values.
 */
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Web.Compilation;
using System.Web;
using System;

namespace Velvetro.COMMON.Core
{
    public class VelvetroAjaxHelper
    {

        /// <summary>
        /// Read from the "VelvetroPageNS" app setting. An empty value is replaced by
        /// "Velvetro.Pages" in the static constructor. The special value "NoPrefix" switches both
        /// assembly matching and name building.
        /// </summary>
        private static string VelvetroPageNS = VelvetroConfigHelper.GetAppSettingValue("VelvetroPageNS", null);
        /// <summary>
        /// Keyed by simple assembly name and shared by all requests. Dictionary.Add throws on a
        /// repeated name, both here and in GetAssembly.
        /// </summary>
        private static Dictionary<string, Assembly> VelvetroPagesAssemblies = new Dictionary<string, Assembly>();
        /// <summary>
        /// IgnoreCase lets mn2 match a method name in any letter case, and both instance and static
        /// public methods are found.
        /// </summary>
        private readonly static BindingFlags ActionBindingFlags = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;

        static VelvetroAjaxHelper()
        {
            VelvetroPageNS = string.IsNullOrEmpty(VelvetroPageNS) ? "Velvetro.Pages" : VelvetroPageNS;
            ICollection referencedAssemblies = BuildManager.GetReferencedAssemblies();
            foreach (Assembly item in referencedAssemblies)
            {
                // In "NoPrefix" mode, every referenced assembly whose full name does not start
                // with "System" is cached.
                if (VelvetroPageNS == "NoPrefix" && !item.FullName.StartsWith("System"))
                {//排除系统限定的程序集
                    VelvetroPagesAssemblies.Add(item.GetName().Name, item);
                }
                else if (item.FullName.StartsWith(VelvetroPageNS))
                {
                    VelvetroPagesAssemblies.Add(item.GetName().Name, item);
                }
            }
        }

        public static string GetResponse(HttpContext context)
        {
            string strResult = "";



            try
            {
                string assemblyPrefix = VelvetroPageNS;//过滤程序集
                // Example with prefix "Velvetro.Pages": mn="Sales" and cn="Order" give assembly
                // "Velvetro.Pages.Sales" and type "Velvetro.Pages.Sales.Order". Without mn, they
                // give assembly "Velvetro.Pages" and type "Velvetro.Pages.Order".
                string classPrefix = string.Format("{0}.{1}", VelvetroPageNS, context.Request["cn"]);
                if (!string.IsNullOrEmpty(context.Request["mn"]))
                {//如果设置了模块名称
                    assemblyPrefix = string.Format("{0}.{1}", VelvetroPageNS, context.Request["mn"]);
                    classPrefix = string.Format("{0}.{1}.{2}", VelvetroPageNS, context.Request["mn"], context.Request["cn"]);
                }

                if (VelvetroPageNS == "NoPrefix")
                {//如果指定了无命名空间
                    // With "NoPrefix", the same request gives assembly "Sales" and type
                    // "Sales.Order".
                    assemblyPrefix = context.Request["mn"];

                    classPrefix = string.Format("{0}.{1}", context.Request["mn"], context.Request["cn"]);
                }


                Assembly assembly = GetAssembly(assemblyPrefix);
                // GetType returns null for an unknown name, so the next line throws; that
                // exception is turned into the error reply by the outer catch.
                Type aType = assembly.GetType(classPrefix);//元数据：该方法的类型名
                MethodInfo aMethod = aType.GetMethod(context.Request["mn2"], ActionBindingFlags);
                // The declared return type is checked before any argument is read, so a method
                // outside the three allowed types is never invoked.
                if (aMethod.ReturnType != typeof(DataTable) && aMethod.ReturnType != typeof(VelvetroReturn) && aMethod.ReturnType != typeof(string))
                {//只调用符合规范的方法
                    throw (new Exception("不符合规范：业务逻辑层的方法必须统一返回DataTable、VelvetroReturn、string之间的一种"));
                }
                ParameterInfo[] paramInfo = aMethod.GetParameters();

                // Stays null for a parameterless method, which MethodInfo.Invoke accepts.
                object[] parameters = null;
                if (paramInfo.Length > 0)
                {
                    parameters = new object[paramInfo.Length];//方法参数
                }

                string dataSign = context.Request["dataSign"];

                for (int i = 0; i < paramInfo.Length; i++)
                {
                    ParameterInfo aItem = paramInfo[i];

                    if (aItem.Name == "paging")
                    {
                        PagingCondition paging = new PagingCondition();
                        // EasyUI sends a 1-based page number and a row count. For example, page=3
                        // and rows=20 give startIndex 40. Convert.ToInt32 turns a missing value
                        // into 0 and throws on non-numeric text.
                        if (dataSign == "EasyUI")
                        {
                            paging.pageSize = Convert.ToInt32(context.Request["rows"]);

                            int page = Convert.ToInt32(context.Request["page"]);
                            paging.startIndex = (page - 1) * paging.pageSize;
                        }
                        else
                        {
                            // Other clients send the start row and page size directly as start and
                            // limit.
                            paging.startIndex = Convert.ToInt32(context.Request["start"]);
                            paging.pageSize = Convert.ToInt32(context.Request["limit"]);
                        }

                        if (context.Request["needPaging"] == null || context.Request["needPaging"] == "false" || context.Request["needPaging"] == "0")
                        {
                            paging.needPaging = false;
                        }

                        parameters[i] = paging;
                    }
                    else
                    {
                        // Any parameter not named "paging" gets the raw request string looked up
                        // by its own name, or null when absent. Invoke fails unless the parameter
                        // accepts a string.
                        parameters[i] = context.Request[aItem.Name];
                    }
                }


                //注意：此时aObj为动态类型，指向运行时的类型，由它再指向类的方法（Invoke）可动态得到相应的返回值
                object aObj = null;

                // An instance is created unless isStatic is present and is neither "false" nor
                // "0". This needs a public parameterless constructor; for static calls aObj stays
                // null.
                if (string.IsNullOrEmpty(context.Request["isStatic"]) || context.Request["isStatic"] == "false" || context.Request["isStatic"] == "0")
                {//不指定静态
                    aObj = Activator.CreateInstance(aType);
                }

                dynamic returnValue = aMethod.Invoke(aObj, parameters);//方法返回值
                // The runtime type of the returned object, not the declared type, picks the branch
                // below.
                Type aRetType = returnValue.GetType();


                if (typeof(DataTable) == aRetType)
                {
                    // hasRight and success start as true. UserContext.CheckRight receives the
                    // object by ref and may change it before the rows are added.
                    VelvetroReturn velvetro = new VelvetroReturn();
                    velvetro.hasRight = true;
                    velvetro.success = true;

                    try
                    {

                        UserContext.CheckRight(ref velvetro);

                        strResult = VelvetroJsonHelper.DataTableToVelvetroJson(returnValue, ref velvetro);
                    }
                    catch (Exception ex)
                    {
                        // A failure in the rights check or the conversion is reported inside the
                        // same VelvetroReturn, with the flags left as they were when it failed.
                        velvetro.errors = ex.Message;
                        strResult = JSSerialize.Serialize(velvetro);
                    }

                }
                else if (typeof(VelvetroReturn) == aRetType)
                {
                    strResult = JSSerialize.Serialize(returnValue);
                }
                else if (typeof(string) == aRetType)
                {
                    strResult = returnValue;
                }
                else
                {
                    throw (new Exception("不符合规范：业务逻辑层的方法必须统一返回DataTable、VelvetroReturn、string之间的一种"));
                }

                if (dataSign == "EasyUI")
                {
                    // These are plain text replacements over the whole JSON string, so they also
                    // hit matching text inside values. They rename the keys to EasyUI's "rows" and
                    // "total" and strip empty _parentId pairs.
                    strResult = strResult.Replace("\"data\":", "\"rows\":");
                    strResult = strResult.Replace("\"totalCount\":", "\"total\":");
                    strResult = strResult.Replace(",\"_parentId\":\"\"", "");
                }



            }
            catch (Exception ex)
            {
                // Every failure, including a missing assembly, type or method, ends here as a
                // VelvetroReturn with hasRight true and errors set.
                VelvetroReturn velvetro = new VelvetroReturn();
                velvetro.hasRight = true;
                velvetro.errors = ex.Message;
                // Exceptions thrown inside a reflected method arrive wrapped in
                // TargetInvocationException, so the inner message is appended to show the real
                // cause.
                if (ex.InnerException != null)
                {
                    velvetro.errors += "-〉内部错误为：" + ex.InnerException.Message;
                }
                strResult = JSSerialize.Serialize(velvetro);
            }



            return strResult;

        }

        /// <summary>
        /// 获取程序集（未缓存时在临时编译目录下查找）
        /// </summary>
        /// <param name="assemblyName">程序集名称</param>
        /// <returns></returns>
        public static Assembly GetAssembly(string assemblyName)
        {

            // ASP.NET's temporary compiled-files directory, searched recursively when a name is
            // not yet cached.
            string searchDir = HttpRuntime.CodegenDir;
            // The lock keeps concurrent requests from searching and adding the same assembly
            // twice.
            lock (VelvetroPagesAssemblies)
            {
                //开始的目录位置可调（遍历目录位置，加快查找速度）
                if (!VelvetroPagesAssemblies.ContainsKey(assemblyName))
                {
                    // Looks for "<name>.dll" in all subdirectories and loads the first match. When
                    // nothing is found, it throws the exception on the next lines.
                    string[] assemblyFullPaths = Directory.GetFiles(searchDir, assemblyName + ".dll", SearchOption.AllDirectories);
                    if (assemblyFullPaths.Length == 0)
                    {
                        throw new Exception("未找到所需文件：" + assemblyName + ".dll");
                    }
                    Assembly assembly = Assembly.LoadFrom(assemblyFullPaths[0]);
                    VelvetroPagesAssemblies.Add(assemblyName, assembly);
                }
                return VelvetroPagesAssemblies[assemblyName];
            }

        }



    }

    public class SortModel
    {
        /// <summary>
        /// Defaults: NewOrEdit "New", key field "FID", sort field "FSort".
        /// </summary>
        public SortModel()
        {
            this.NewOrEdit = "New";
            this.IDField = "FID";
            this.SortField = "FSort";
        }

        private string _tableName;

        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        private string _newOrEdit;

        public string NewOrEdit
        {
            get { return _newOrEdit; }
            set { _newOrEdit = value; }
        }

        private string _idField;

        public string IDField
        {
            get { return _idField; }
            set { _idField = value; }
        }

        private string _sortField;

        public string SortField
        {
            get { return _sortField; }
            set { _sortField = value; }
        }

        private string _filterField;

        public string FilterField
        {
            get { return _filterField; }
            set { _filterField = value; }
        }

        private string _idValue;

        public string IDValue
        {
            get { return _idValue; }
            set { _idValue = value; }
        }

        private string _sortValue;

        public string SortValue
        {
            get { return _sortValue; }
            set { _sortValue = value; }
        }

        private string _filterValue;

        public string FilterValue
        {
            get { return _filterValue; }
            set { _filterValue = value; }
        }


     
    }
}
