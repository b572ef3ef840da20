/*
 * Static text-encoding helpers, plus one instance method that turns a PDF into a .piz file.
 * EncryptData and DecryptData map each character to and from a three-digit code. LoTransform
 * combines text with a repeating key, one character at a time. The instance is a lazily created
 * singleton.
 */
using System;
using System.Linq;
using System.IO;

namespace Dallatix.Core.Utilities
{
    public class RaldaviaHelper
    {
        #region Singleton stuff

        private class Nested
        {
            /// <summary>
            /// The empty static constructor stops the nested type from being initialised early, so
            /// the single instance is created on first access to Instance.
            /// </summary>
            static Nested()
            {
            }

            internal static readonly RaldaviaHelper instance = new RaldaviaHelper();
        }

        /// <summary>
        /// This is resolved when the singleton is built, so ApplicationData must already be
        /// registered in the container by then.
        /// </summary>
        private ApplicationData applicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();

        public static RaldaviaHelper Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        private RaldaviaHelper()
        { }

        #endregion

        public static string DecryptData(string encryptedData)
        {
            string decryptedData = null;
            // Get the decrypted string
            var x = 0;
            decryptedData = string.Empty;
            // Each step consumes three characters and stops at the first group that is not a
            // number from 1 to 254. One or two leftover characters are ignored, so "065066" gives
            // Chr(65) then Chr(66).
            while (encryptedData.Length > 2)
            {
                var y = int.TryParse(encryptedData.Substring(0, 3), out x);
                if (y && x > 0 && x < 255)
                {
                    encryptedData = encryptedData.Substring(3);

                    decryptedData += VisualBasicHelper.Chr((byte)x);
                }
                else break;
            }

            return decryptedData;
        }

        public static string EncryptData(string data)
        {
            string encryptedData = string.Empty;

            for (int i = 0; i <= data.Length - 1; i++)
            {
                // Each character code is left-padded with zeros to three digits, so 7 becomes
                // "007". These are the groups DecryptData reads.
                string lxx = "00" + VisualBasicHelper.Asc(data.ToCharArray()[i]).ToString();
                encryptedData += lxx.Substring(lxx.Length - 3, 3);
            }

            return encryptedData;
        }

        public static string LoTransform(string text, string key)
        {
            Int32 F1, F2;
            string ret = string.Empty;

            for (F1= 0; F1< text.Length; F1++)
            {
                // The key repeats: with a two-character key, text positions 0 to 4 use key
                // characters 0, 1, 0, 1, 0. An empty key makes the modulo throw.
                F2 = F1 % key.Length;

                ret += VisualBasicHelper.Chr(
                    VisualBasicHelper.Asc( key.Substring(F2, 1)) 
                    ^ VisualBasicHelper.Asc(text.Substring(F1, 1)));
            }

            return ret;
        }

        public string MakePiz(string pathToPdfFile )
        {
            var pathToZipFile = Path.Combine(applicationData.TemporaryRootFolder, "temp.zip");
            var fileName = Path.GetFileNameWithoutExtension(pathToPdfFile) + ".piz";
            var pizPath = Path.Combine(Path.GetDirectoryName(pathToPdfFile), fileName);

            ZipHelper.CreateZipFile(new string[] { pathToPdfFile }, pathToZipFile);

            FileStream fileRead = File.OpenRead(pathToZipFile);
            long arraySize = fileRead.Length;

            if (arraySize > 0)
            {
                byte[] fileArray = new byte[arraySize];
                fileRead.Read(fileArray, 0, (int)arraySize);
                // The .piz holds the zip's bytes in reverse order and sits beside the PDF, so
                // report.pdf yields report.piz in the same folder. An empty zip writes no file,
                // but the path is still returned.
                Array.Reverse(fileArray);
                fileRead.Close();

                FileStream fileWrite = File.Create(pizPath);
                fileWrite.Write(fileArray, 0, (int)arraySize);
                fileWrite.Close();
            }

            return pizPath;
        }

    }
}
