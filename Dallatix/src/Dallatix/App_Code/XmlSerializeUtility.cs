/*
 * Converts objects to and from XML text with XmlSerializer. The methods handle errors differently:
 * Deserialize(Type, string) prints the message and returns null, Deserialize(Type, Stream) lets
 * exceptions through, and Deserailize<T> wraps them in new exceptions. Serializer writes into a
 * MemoryStream and reads it back as a string. Deserailize<T> first turns the string into UTF-8
 * bytes via CreateStream.
 */
namespace DallaTix.App_Code
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// Xml序列化工具类
    /// </summary>
    public class XmlSerializeUtility
    {
        /// <summary>
        /// 从XML形式永序列化文件中获取对象.
        /// </summary>
        /// <returns>The deserialize.</returns>
        /// <param name="type">Type.</param>
        /// <param name="xml">Xml.</param>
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
            catch (Exception e)
            {
                // Errors go only to the console; callers must check for a null result.
                Console.WriteLine(e.Message);
                return null;
            }
        }


        /// <summary>
        /// 从XML形式永序列化文件中获取对象.
        /// </summary>
        /// <returns>The deserialize.</returns>
        /// <param name="type">Type.</param>
        /// <param name="stream">Stream.</param>
        public static object Deserialize(Type type, Stream stream)
        {
            // Reading starts at the stream's current position, and the stream is left open for the
            // caller.
            XmlSerializer xmldes = new XmlSerializer(type);
            return xmldes.Deserialize(stream);
        }


        /// <summary>
        /// 序列化对象为字符串.
        /// </summary>
        /// <returns>The serializer.</returns>
        /// <param name="type">Type.</param>
        /// <param name="obj">Object.</param>
        public static string Serializer(Type type, object obj)
        {
            MemoryStream memoryStream = new MemoryStream();
            XmlSerializer xs = new XmlSerializer(type);
            try
            {
                xs.Serialize(memoryStream, obj);
            }
            catch (InvalidOperationException)
            {
                throw;
            }


            // The stream must be rewound after writing, otherwise ReadToEnd starts at the end and
            // returns an empty string.
            memoryStream.Position = 0;
            StreamReader sr = new StreamReader(memoryStream);
            string str = sr.ReadToEnd();
            sr.Dispose();
            memoryStream.Dispose();
            return str;
        }


        /// <summary>
        /// 根据字符串反序列化获取具体的目标对象
        /// </summary>
        /// <typeparam name="T">对象类型.</typeparam>
        /// <param name="objString">序列化之后的字符串.</param>
        /// <returns></returns>
        public static T Deserailize<T>(string objString)
        {
            try
            {
                using (Stream stream = CreateStream(objString))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                    T obj = (T)xmlSerializer.Deserialize(stream);
                    return obj;

                }

            }
            catch (InvalidOperationException ex)
            {
                // XmlSerializer reports malformed XML or a type mismatch as
                // InvalidOperationException; it is rethrown with a message naming T, keeping the
                // original as the inner exception.
                throw new InvalidOperationException(
                    string.Format("反序列化字符串为{0}对象时出现错误。\r\n可能原因:不是有效的XML格式。", typeof(T).Name), ex);
            }
            catch (Exception ex)
            {
                // Other exceptions, such as ArgumentNullException from CreateStream on a null
                // string, keep only their message and lose their type and stack trace.
                throw new Exception(ex.Message);
            }
        }
        private static System.IO.Stream CreateStream(string result)
        {
            // Bytes are UTF-8, so the XML text should declare UTF-8 or no encoding at all.
            return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(result));
        }
    }
}
