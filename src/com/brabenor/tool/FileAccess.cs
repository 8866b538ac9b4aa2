/*
 * Reads and writes files in byte and string forms, with paths taken relative to Unity's
 * Application.persistentDataPath. The two readers differ on a missing file: ReadFile returns null,
 * and ReadFileString returns an empty string.
 */
using UnityEngine;
using System.IO;

namespace com.brabenor.tool {
    public static class FileAccess {
        public static void WriteFile(string path, byte[] data) {
            FileStream fs = null;
            path = Application.persistentDataPath + Path.DirectorySeparatorChar + path;
            // FileMode.Create replaces an existing file, so old bytes past the new length do not
            // remain.
            fs = File.Open(path, FileMode.Create);
            fs.Write(data, 0, data.Length);
            fs.Close();
        }
        public static byte[] ReadFile(string path) {
            FileStream fs = null;
            path = Application.persistentDataPath + Path.DirectorySeparatorChar + path;
            // Any exception, including a missing file, is swallowed and ends in the null return
            // below.
            try {
                fs = File.Open(path, FileMode.Open);
                if (fs != null) {
                    byte[] data = new byte[fs.Length];
                    fs.Read(data, 0, (int)fs.Length);
                    fs.Close();
                    return data;
                }
            } catch (System.Exception) {
                
            }
           
            return null;
        }

        public static string ReadFileString(string path) {
            path = Application.persistentDataPath + Path.DirectorySeparatorChar + path;
            if (File.Exists(path)) {
                return File.ReadAllText(path);
            }
            return "";
        }

        public static void WriteFileString(string path, string data) {
            path = Application.persistentDataPath + Path.DirectorySeparatorChar + path;
            // WriteAllText overwrites the whole file.
            File.WriteAllText(path, data);
        }
    }
}
