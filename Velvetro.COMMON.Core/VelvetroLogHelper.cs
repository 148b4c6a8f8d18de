/*
 * Writes one text file per call. WriteLog records a VelvetroLog's fields plus a remark, and
 * WriteVelvetroReturnLog records a VelvetroReturn's status fields plus a remark. The default
 * directory is mapped once from "/VelvetroDebuggerHelperLog/" when the type is first used. Default
 * file names combine the current time down to five fractional-second digits with a random number,
 * so calls in the same instant seldom share a name.
 */
using System;
using System.IO;

namespace Velvetro.COMMON.Core
{
    public class VelvetroLogHelper
    {

        public static string LogfileDirectory = VelvetroPathHelper.MapPath("/VelvetroDebuggerHelperLog/");

        public static void WriteLog(VelvetroLog log, string remark = "")
        {
            // Seeding from a new Guid's hash gives each call its own sequence; time-based seeds
            // repeat when Random instances are created in quick succession.
            Random ran = new Random(Guid.NewGuid().GetHashCode());
            int RandKey = ran.Next();
            DateTime dt = DateTime.Now;
            string logName;

            if (log != null)
            {
                // The chosen file name is written back into log.LogFileName. LogDirectory is
                // joined by plain concatenation, so it must end with a separator.
                log.LogFileName = string.IsNullOrEmpty(log.LogFileName) ? dt.ToString("yyyyMMddHHmmssfffff") + "_" + RandKey + ".txt" : log.LogFileName;
                logName = log.LogDirectory + log.LogFileName;

                if (!Directory.Exists(log.LogDirectory))
                {
                    Directory.CreateDirectory(log.LogDirectory);
                }
            }
            else
            {
                // With no log object, the default directory and a generated name are used.
                logName = LogfileDirectory + dt.ToString("yyyyMMddHHmmssfffff") + "_" + RandKey + ".txt";
                if (!Directory.Exists(LogfileDirectory))
                {
                    Directory.CreateDirectory(LogfileDirectory);
                }
            }



            // StreamWriter creates the file or overwrites an existing one with the same name.
            using (StreamWriter str = new StreamWriter(logName))
            {
                str.WriteLine("-----------------------");


                if (log != null)
                {
                    str.WriteLine("日志编号：" + log.LogID);
                    str.WriteLine("功能模块名：" + log.ModuleName);
                    str.WriteLine("类名：" + log.ClassName);
                    str.WriteLine("方法名：" + log.MethodName);
                    str.WriteLine("参数：" + log.ParametersToString);
                    str.WriteLine("方法注释：" + log.MethodRemark);
                    str.WriteLine("描述：" + log.Description);
                }


                str.WriteLine("Remark：" + remark);
                str.WriteLine("-----------------------");
            }
        }


        public static void WriteVelvetroReturnLog(VelvetroReturn velvetro, string remark = "", string logName = "")
        {
            Random ran = new Random(Guid.NewGuid().GetHashCode());
            int RandKey = ran.Next();
            DateTime dt = DateTime.Now;
            // A caller-given name is used as is, and a "VelvetroReturn_" prefix is added to every
            // file name.
            logName = string.IsNullOrEmpty(logName) ? dt.ToString("yyyyMMddHHmmssfffff") + "_" + RandKey + ".txt" : logName;
            string dirPath = LogfileDirectory;
            string logFullName = dirPath + "VelvetroReturn_" + logName;
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            using (StreamWriter str = new StreamWriter(logFullName))
            {
                str.WriteLine("-----------------------");

                // For a null VelvetroReturn, only the remark is written between the separators.
                if (velvetro != null)
                {
                    str.WriteLine("Success：" + velvetro.success);
                    str.WriteLine("Errors:" + velvetro.errors);
                    str.WriteLine("HasRight:" + velvetro.hasRight);
                    str.WriteLine("Message：" + velvetro.message);
                    str.WriteLine("TotalCount：" + velvetro.totalCount);
                    str.WriteLine("RightName：" + velvetro.rightName);
                }

                str.WriteLine("Remark：" + remark);
                str.WriteLine("-----------------------");
            }
        }
    }
}
