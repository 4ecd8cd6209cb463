/*
 * Wraps the Win32 private-profile functions so the program can read and write keys in one INI
 * file, Config.ini beside the executable, and adds helpers that create, recursively copy and
 * delete folders. Every INI method is static and passes the shared m_FileName to kernel32, so
 * changing that field redirects all later reads and writes. Reads fall back to a caller's default
 * or to an empty string. Writes and deletes all go through WritePrivateProfileString, where null
 * arguments mean removal. No API return value is checked, so a failed write goes unnoticed.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

namespace AutoRobot
{
    public class IniFile
    {
        /// <summary>
        /// Returns nDefault when the section or key is absent; the stored text is turned into an
        /// integer by the API itself.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileInt(string pAppName, string pKeyName, int nDefault, string pFileName);//读Ini文件

        /// <summary>
        /// Copies at most nSize - 1 characters into pReturnedString and cuts longer values short;
        /// the callers here ignore the returned character count.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        private static extern int GetPrivateProfileString(
            string pAppName,
            string pKeyName,
            string pDefault,
            StringBuilder pReturnedString,
            int nSize,
            string pFileName);//读Ini文件

        /// <summary>
        /// A null pString removes the key and a null pKeyName removes the whole section, which the
        /// delete methods below rely on.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        private static extern int WritePrivateProfileString(
            string pAppName,
            string pKeyName,
            string pString,
            string pFileName);//写Ini文件

        /// <summary>
        /// Set once when the class is first used; it is public and writable, so any caller can
        /// point every later INI call at another file.
        /// </summary>
        public static string m_FileName = Application.StartupPath+@"\Config.ini";

        #region 读取指定的Key   
        /// <summary>
        /// 读整数
        /// </summary>
        /// <param name="section"></param>
        /// <param name="name"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        public static int ReadInt(string section, string name, int def)
        {
            return GetPrivateProfileInt(section, name, def, m_FileName);
        }

        /// <summary>
        /// 读字符串
        /// </summary>
        /// <param name="section"></param>
        /// <param name="name"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        public static string ReadString(string section, string name, string def)
        {
            // The buffer holds 2048 characters and the API keeps room for the terminator, so
            // values longer than 2047 characters come back truncated.
            var value = new StringBuilder(1024 * 2);
            GetPrivateProfileString(section, name, def, value, 1024 * 2, m_FileName);
            return value.ToString();
        }
        #endregion
        #region  写指定的Key 
        /// <summary>
        /// 写整数
        /// </summary>
        /// <param name="section"></param>
        /// <param name="name"></param>
        /// <param name="Ival"></param>
        public static void WriteInt(string section, string name, int Ival)
        {
            // The integer is stored as decimal text, e.g. 42 becomes "42", which ReadInt can read
            // back.
            WritePrivateProfileString(section, name, Ival.ToString(), m_FileName);
        }
        /// <summary>
        /// 写字符串
        /// </summary>
        /// <param name="section"></param>
        /// <param name="name"></param>
        /// <param name="Strval"></param>
        public static void WriteString(string section, string name, string Strval)
        {
            // A null Strval throws here, whereas IniWriteValue would pass the null on and remove
            // the key.
            WritePrivateProfileString(section, name, Strval.ToString(), m_FileName);
        }

        /// <summary>
        /// 删除某Section中的特定节点
        /// </summary>
        /// <param name="section"></param>
        /// <param name="name"></param>
        public static void DeleteSection(string section, string name)
        {
            // Removes only the key name from section; the section and its other keys stay.
            WritePrivateProfileString(section, name, null, m_FileName);
        }

        /// <summary>
        /// 删除某Section整个节点
        /// </summary>
        /// <param name="section"></param>
        public static void DeleteSection(string section)
        {
            // With a null key the section and all of its keys are removed.
            WritePrivateProfileString(section, null, null, m_FileName);
        }

        /// <summary>
        /// 删除ini文件下所有段落
        /// </summary>
        public static void DeleteAllSection()
        {
            // With a null section the API only flushes the file, so the file is then emptied of
            // all its sections.
            WritePrivateProfileString(null, null, null, m_FileName);
            File.WriteAllText(m_FileName, "");
        }


        /// <summary>
        /// 读
        /// </summary>
        /// <param name="section"></param>
        /// <param name="name"></param>
        public static string IniReadValue(string section, string name)
        {
            var temp = new StringBuilder(1024 * 2);
            // Same read as ReadString with an empty default, so a missing key and an empty value
            // both return "".
            GetPrivateProfileString(section, name, "", temp, 1024 * 2, m_FileName);
            return temp.ToString();
        }
        /// <summary>
        /// 写
        /// </summary>
        /// <param name="section"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public static void IniWriteValue(string section, string name, string value)
        {
            WritePrivateProfileString(section, name, value, m_FileName);
        }

        #endregion
        #region 文件夹
        /// <summary>
        /// Creates the folder unless it is already there.
        /// </summary>
        public static void CreateFolder(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// Copies strFromPath into a folder of the same name under strToPath, so
        /// CopyFolder(@"C:\a\src", @"D:\dst") fills D:\dst\src, and files already there are
        /// overwritten.
        /// </summary>
        public static void CopyFolder(string strFromPath, string strToPath)
        {
            //如果源文件夹不存在，则返回
            if (!Directory.Exists(strFromPath))
            {
                // A missing source is not treated as an error: nothing is created or copied.
                return;
            }
            //取得要拷贝的文件夹名
            string strFolderName = Path.GetFileName(strFromPath);

            //如果目标文件夹中没有源文件夹则在目标文件夹中创建源文件夹
            if (!Directory.Exists(strToPath + @"\" + strFolderName))
            {
                Directory.CreateDirectory(strToPath + @"\" + strFolderName);
            }

            //创建数组保存源文件夹下的文件名
            string[] strFiles = Directory.GetFiles(strFromPath);

            //循环拷贝文件
            for (int i = 0; i < strFiles.Length; i++)
            {
                //取得拷贝的文件名，只取文件名，地址截掉。
                string strFileName = Path.GetFileName(strFiles[i]);
                //开始拷贝文件,true表示覆盖同名文件
                File.Copy(strFiles[i], strToPath + @"\" + strFolderName + @"\" + strFileName, true);
            }

            // 创建DirectoryInfo实例
            DirectoryInfo dirInfo = new DirectoryInfo(strFromPath);
            // 取得子目录名，循环遍历
            DirectoryInfo[] subdirs = dirInfo.GetDirectories();
            // Each subfolder is copied by recursing with the new destination folder as its parent,
            // e.g. C:\a\src\sub ends up in D:\dst\src\sub.
            for (int i = 0; i < subdirs.Length; i++)
            {
                // 取得源文件夹名
                string strSourDir = strFromPath + @"\" + subdirs[i].Name;

                // 递归调用函数
                CopyFolder(strSourDir, strToPath + @"\" + strFolderName);
            }
        }

        /// <param name="srcPath">待删除的目录路径</param>
        public static void DeleteDir(string srcPath)
        {
            // Any failure, such as a locked file, is swallowed, so the folder can be left partly
            // deleted with no signal to the caller.
            try
            {
                var dir = new DirectoryInfo(srcPath);
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();  //返回目录中所有文件和子目录
                foreach (FileSystemInfo i in fileinfo)
                {
                    if (i is DirectoryInfo)            //判断是否文件夹
                    {
                        var subdir = new DirectoryInfo(i.FullName);
                        subdir.Delete(true);          //删除子目录和文件
                    }
                    else
                    {
                        File.Delete(i.FullName);      //删除指定文件
                    }
                }
                // This delete is not recursive and succeeds only because the loop above has
                // already emptied the folder.
                Directory.Delete(srcPath);//删除文件夹
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
