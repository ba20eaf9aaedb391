/*
 * Each state file lives under the current directory, then the code folder, then the name, so
 * results follow the working directory at call time; ReadFileInfo lets a missing file throw, and
 * IsInfoExist can check for it first.
 */
using System;
using System.IO;
using DorvoMex.Utility;

namespace DorvoMex.Controller
{
    /// <summary>
    /// Reads and writes the reader's state files, &lt;cwd&gt;\&lt;code&gt;\&lt;name&gt;, as JSON.
    /// </summary>
    public class ReaderController
    {
        public static bool IsInfoExist(string code, string name)
        {
            return new ObIOManager().CheckFileExist(GetPath(code, name));
        }

        public static T ReadFileInfo<T>(string code, string name)
        {
            return ObJsonManager.DeserializeObject<T>(File.ReadAllText(GetPath(code, name)));
        }

        public static void WriteFileInfo<T>(string code, T info, string name)
        {
            // File.WriteAllText does not create directories, so the code folder is made first.
            new ObIOManager().CreateFolder(Environment.CurrentDirectory, code);
            File.WriteAllText(GetPath(code, name), ObJsonManager.SerializeObject(info));
        }

        private static string GetPath(string code, string name)
        {
            return Path.Combine(Environment.CurrentDirectory, code, name);
        }
    }
}
