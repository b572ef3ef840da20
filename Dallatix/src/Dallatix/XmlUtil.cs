/*
 * Wraps XmlSerializer to turn XML text or a stream into an object of a given type, and an object
 * back into XML text. The string overload swallows every error and returns null, while the stream
 * overload and Serializer let exceptions reach the caller.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace DallaTix
{
    /// <summary>
    /// Xml序列化与反序列化相关的算法
    /// </summary>
    public class XmlUtil
    {
        /// <summary>
        /// 将XML转为指定的对象
        /// </summary>
        /// <param name="type">对象类型</param>
        /// <param name="xml">XML字符串</param>
        /// <returns></returns>
        public static object Deserialize(Type type, string xml)
        {
            try
            {
                using (StringReader sr = new StringReader(xml))
                {
                    XmlSerializer xmldes = new XmlSerializer(type);
                    return xmldes.Deserialize(sr);
                }
            }
            catch (Exception)
            {
                // Null covers malformed XML, a type XmlSerializer cannot handle and a null xml
                // string alike.
                return null;
            }
        }

        /// <summary>
        /// 将XML转为指定的对象
        /// </summary>
        /// <param name="type">对象类型</param>
        /// <param name="stream">XML数据流</param>
        /// <returns></returns>
        public static object Deserialize(Type type, Stream stream)
        {
            XmlSerializer xmldes = new XmlSerializer(type);
            // Reads from the stream's current position; this method does not dispose the stream.
            return xmldes.Deserialize(stream);
        }

        /// <summary>
        /// 将对象序列化为XML字符串
        /// </summary>
        /// <param name="type">对象类型</param>
        /// <param name="obj">对象实例</param>
        /// <returns>XML字符串</returns>
        public static string Serializer(Type type, object obj)
        {
            MemoryStream Stream = new MemoryStream();
            XmlSerializer xml = new XmlSerializer(type);
            try
            {

                //序列化对象  
                xml.Serialize(Stream, obj);
            }
            catch (InvalidOperationException)
            {
                throw;
            }
            // Serialize leaves the position at the end; without rewinding, ReadToEnd would return
            // an empty string.
            Stream.Position = 0;
            // StreamReader decodes as UTF-8 and drops a leading byte order mark if one is present.
            StreamReader sr = new StreamReader(Stream);
            string str = sr.ReadToEnd();
            sr.Dispose();
            Stream.Dispose();

            return str;
        }
    }
}
