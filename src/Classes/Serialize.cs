/*
 * Saves an object graph to a file and reads it back with BinaryFormatter. Failures are logged and
 * not thrown, so a failed read returns null and callers must check before casting.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using AnimeStartMenu.Debug;

namespace AnimeStartMenu.Classes
{
    /// <summary>
    /// 提供将对象序列化为文件和从文件读取对象功能
    /// </summary>
    public class Serialize
    {
        /// <summary>
        /// 将对象序列化到文件
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="filePath">序列化文件地址</param>
        public static void ObjectSerializable(object obj, string filePath)
        {
            // The object is serialized in memory first, so a serialization failure leaves an
            // existing file as it was.
            using (var memoryStream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                try
                {
                    formatter.Serialize(memoryStream, obj);
                }
                catch (Exception e)
                {
                    if (System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();
                    AsmDebug.Log("序列化是出错！" + e);
                    return;
                }
                File.WriteAllBytes(filePath, memoryStream.ToArray());
            }
        }

        /// <summary>
        /// 从文件中读取对象
        /// </summary>
        /// <param name="filePath">反序列化文件地址</param>
        public static object ObjectUnSerializable(string filePath)
        {
            object obj = null;
            // OpenOrCreate makes an empty file when none exists; deserializing an empty stream
            // throws, which is caught and logged, and null is returned.
            using (var fileStream = new FileStream(filePath, FileMode.OpenOrCreate))
            {
                var formatter = new BinaryFormatter();
                try
                {
                    obj = formatter.Deserialize(fileStream);
                }
                catch (Exception e)
                {
                    AsmDebug.Log("反序列化时出错！" + e);
                }
            }
            return obj;
        }
    }
}
