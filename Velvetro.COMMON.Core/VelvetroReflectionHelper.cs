/*
 * Loads an assembly file from the web application's bin folder and calls an instance method of a
 * type in it by name. ExecuteMethod first gets the assembly through GetAssemblyFromBin. It then
 * looks up the type and method and fills the arguments from a dictionary keyed by parameter name.
 * Finally it creates the object with its parameterless constructor, invokes the method and returns
 * the result as object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Reflection;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// 反射技术通用方法
    /// </summary>
    public class VelvetroReflectionHelper
    {
        /// <summary>
        /// 通过反射获取指定的DLL文件,文件必须存放在网站的bin文件夹下
        /// </summary>
        /// <param name="dllName">DLL文件名称</param>
        /// <returns>返回Assembly对象</returns>
        /// <remarks>
        /// 	使用Assembly的目的：将一个定义实体对象（dll）加载到一个应用程序。
        /// </remarks>
        public static Assembly GetAssemblyFromBin(string dllName)
        {

            var storage = HttpRuntime.BinDirectory;  //网站的bin文件夹

            // Path.Combine discards the bin folder when dllName is an absolute path, so the file
            // is then loaded from that path instead.
            string filePathName = Path.Combine(storage, dllName);
            // Checking first gives an error that names the missing file, before LoadFrom is
            // reached.
            if (!File.Exists(filePathName))
            {
                throw new Exception("dll文件【" + dllName + "】不存在");
            }

            Assembly ass = Assembly.LoadFrom(filePathName);
            return ass;
        }
        /// <summary>
        /// 通过反射调用实现某程序集中类实例的方法，方法必须是non-static公共（public）方法。
        /// </summary>
        /// <param name="dllName">DLL文件名称，dllName文件必须存放在网站的bin文件夹下</param>
        /// <param name="className">要运行的类</param>
        /// <param name="methodName">要调用的类中的方法名称</param>
        /// <param name="dictParams">调用非静态实例方法传的参数，键为参数名称。</param>
        /// <returns>返回object 类型，直接赋值给真正的返回类型(比如：string result = (string)VelvetroReflectionHelper.ExecuteMethod(strDllName, strClass, "Test2", dictParams);)</returns>
        /// <remarks>
        /// ///最低权限要求需要添加：[ReflectionPermission(SecurityAction.Demand, Flags = ReflectionPermissionFlag.MemberAccess)]
        /// </remarks>
        public static object ExecuteMethod(string dllName, string className, string methodName, Dictionary<string, object> dictParams = null)
        {
            //获取程序集
            Assembly ass = GetAssemblyFromBin(dllName);
            Type t = ass.GetType(className); //获取名称为className的类型

            //获取方法
            BindingFlags flag = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // The flags include non-public methods, so private instance methods are found as well;
            // an overloaded method name makes GetMethod throw AmbiguousMatchException.
            MethodInfo mi = t.GetMethod(methodName, flag);
            ParameterInfo[] parameters = mi.GetParameters();//返回 ParameterInfo 数组，这些对象具有与此方法的参数匹配的类型

            // Stays null for a method with no parameters, which Invoke accepts for that case.
            object[] parametersArray = null;
            if (parameters.Length > 0) //表示类的实例调用带参的方法
            {
                parametersArray = new object[parameters.Length];
            }

            int i = 0;
            foreach (ParameterInfo pinfo in parameters)
            {
                // Arguments are matched by name and placed in declaration order. For example,
                // Add(int a, int b) with {b:2, a:1} gives [1, 2], and any extra keys are ignored.
                parametersArray[i] = dictParams[pinfo.Name];
                i++;
            }

            //类的实例
            object obj = null;

            // A new instance is created on every call, so no object state carries over between
            // calls.
            obj = Activator.CreateInstance(t);//用调用公共默认构造函数再创建实例（表示方法是non-static（member）方法）
            object o = mi.Invoke(obj, parametersArray);//用类的实例调用方法

            return o;
        }

    }
}
