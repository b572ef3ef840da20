/*
 * Converts objects to and from JSON text with DataContractJsonSerializer, going through a
 * MemoryStream and UTF-8 in both directions. A serializer failure is rethrown as a plain Exception
 * whose message carries the original message.
 */
using System;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;

namespace DallaTix
{
    public class JsonUtility
    {
        /// <summary>  
        ///  JSON格式序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>  
        public static string JsonSerializer<T>(T t)
        {
            MemoryStream stream = new MemoryStream();
            try
            {
                // The serializer is built for the declared type T, not for the runtime type of t.
                DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeof(T));
                jsonSerializer.WriteObject(stream, t);
                string jsonString = Encoding.UTF8.GetString(stream.ToArray());
                return jsonString;
            }
            catch (Exception ex)
            {
                // Only the message is carried over; the original exception's type and stack trace
                // are not attached.
                throw new Exception(string.Format("Json序列化失败：{0}", ex.Message));
            }
            finally
            {
                // Runs on both the success and the failure path, so the stream is closed either
                // way.
                stream.Close();
            }
        }

        /// <summary>
        /// Json反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static T JsonDeserialize<T>(string jsonString)
        {
            // The bytes are built before the try, so a null jsonString fails with the
            // ArgumentNullException from GetBytes instead of the wrapped message.
            MemoryStream stream1 = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
            try
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
                T obj = (T)ser.ReadObject(stream1);
                return obj;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Json反序列化失败：{0}",ex.Message));
            }
            finally
            {
                stream1.Close();
            }
        }
    }
}
