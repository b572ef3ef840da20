/*
 * Converts between XML text or streams and objects through XmlSerializer, which is built for the
 * Type passed in. Both readers share settings that ignore DTDs and resolve no external resources.
 * Deserializing from a string returns null on any failure, while the stream overload lets
 * exceptions reach the caller. Serializer writes to memory and returns the result as a string.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace AutoUpdater
{
    public class XmlUtil
    {
        /// <summary>
        /// 把xml转化为 对应的实体
        /// </summary>
        /// <param name="type"></param>
        /// <param name="xml">xml文本</param>
        /// <returns></returns>
        public static object Deserialize(Type type, string xml)
        {
            try
            {
                using (var sr = new StringReader(xml))
                using (var reader = XmlReader.Create(sr, CreateSafeSettings()))
                {
                    var xmldes = new XmlSerializer(type);
                    return xmldes.Deserialize(reader);
                }
            }
            catch (Exception)
            {
                // Any failure, whether malformed XML or a type mismatch, yields null, so callers
                // must check for null.
                return null;
            }
        }


        /// <summary>
        /// xml文件转换为对应的实体
        /// </summary>
        /// <param name="type"></param>
        /// <param name="stream">xml 文件流</param>
        /// <returns></returns>
        public static object Deserialize(Type type, Stream stream)
        {
            var xmldes = new XmlSerializer(type);
            using (var reader = XmlReader.Create(stream, CreateSafeSettings()))
            {
                return xmldes.Deserialize(reader);
            }
        }

        /// <summary>
        /// 禁止解析外部实体的读取设置
        /// </summary>
        /// <returns></returns>
        private static XmlReaderSettings CreateSafeSettings()
        {
            // DtdProcessing.Ignore skips DTDs, and a null XmlResolver keeps external entities and
            // resources from being fetched.
            return new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
        }

        /// <summary>
        /// 把对象序列化为XML文本
        /// </summary>
        /// <param name="type"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string Serializer(Type type, object obj)
        {
            var memoryStream = new MemoryStream();
            var xs = new XmlSerializer(type);
            try
            {
                //序列化对象
                xs.Serialize(memoryStream, obj);
            }
            catch (InvalidOperationException)
            {
                throw;
            }
            // The stream is rewound after writing so that the reader starts at the first byte.
            memoryStream.Position = 0;
            var sr = new StreamReader(memoryStream);
            string str = sr.ReadToEnd();

            sr.Dispose();
            memoryStream.Dispose();
            return str;
        }
    }
}
