using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace DebugReportingTool
{
    /// <summary>
    /// zip and upzip one or more files 
    /// </summary>
    public class ZipHelper
    {
        /// <summary>
        /// Create a zip file from a list of files, optionally protected by a password.
        /// Files are stored without sub-folders.
        /// </summary>
        /// <param name="pFileNames">file name array</param>
        /// <param name="pZipFileName">zip output file name</param>
        /// <param name="pPassword">password, or empty for none</param>
        public static void CreateZipFile(string[] pFileNames, string pZipFileName, string pPassword)
        {
            // Builds a flat archive in which each entry is named by file name only, so two inputs
            // with the same name become duplicate entries. An empty password leaves the archive
            // unencrypted, and an existing output file is overwritten.
            ICSharpCode.SharpZipLib.Checksum.Crc32 lCrc = new ICSharpCode.SharpZipLib.Checksum.Crc32();

            using (FileStream fs = File.Create(pZipFileName))
            {
                using (ZipOutputStream outputStream = new ZipOutputStream(fs))
                {
                    if (pPassword != string.Empty)
                    {
                        outputStream.Password = pPassword;
                    }
                
                    foreach (string strFile in pFileNames)
                    {
                        // Each file is read whole into memory, so memory use grows with the size
                        // of the largest file.
                        byte[] lBuffers = File.ReadAllBytes(strFile);
                        ZipEntry lEntry = new ZipEntry(Path.GetFileName(strFile));
                        lEntry.DateTime = DateTime.Now;
                        // Size and CRC are set on the entry before it is added, so the header can
                        // be written with final values before any data is written.
                        lEntry.Size = lBuffers.Length;
                        lCrc.Reset();
                        lCrc.Update(lBuffers);
                        lEntry.Crc = lCrc.Value;
                        outputStream.PutNextEntry(lEntry);
                        outputStream.Write(lBuffers, 0, lBuffers.Length);
                    }
                    // Finish writes the central directory. Without it the archive cannot be
                    // opened.
                    outputStream.Finish();
                    outputStream.Close();
               }
            }
        }

        /// <summary>
        /// Unzip a collection of files.
        /// </summary>
        /// <param name="pZipFileName">Name of zip file to extract</param>
        /// <param name="pOutputPath">Path where the extracted files must be output</param>
        public static void ExtractZipFile(string pZipFileName, string pOutputPath)
        {
            // Extracts every entry into one flat folder. Directory parts of entry names are
            // dropped, so entries with the same file name overwrite each other.
            using (ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(pZipFileName)))
            {
                ZipEntry theEntry = zipInputStream.GetNextEntry();
                while (theEntry != null)
                {
                    string fileName = Path.GetFileName(theEntry.Name);
                    // Directory entries have an empty file name and are skipped.
                    if (fileName != String.Empty)
                    {
                        using (FileStream streamWriter = File.Create(Path.Combine(pOutputPath, fileName)))
                        {
                            int size = 2048;
                            byte[] data = new byte[size];
                            while (true)
                            {
                                size = zipInputStream.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    theEntry = zipInputStream.GetNextEntry();
                }
            }
        }

        /// <summary>
        /// zip a stream
        /// </summary>
        /// <param name="pContent">zip stream content</param>
        /// <param name="pResult">returned zipped stream</param>
        public static void Zip(Stream pContent, ref Stream pResult)
        {
            ICSharpCode.SharpZipLib.Checksum.Crc32 lCrc32 = new ICSharpCode.SharpZipLib.Checksum.Crc32();
            using (ZipOutputStream zipOutStream = new ZipOutputStream(pResult))
            {
                // The caller keeps ownership of pResult, so closing the zip stream leaves it open.
                zipOutStream.IsStreamOwner = false;
                byte[] lBuffer = new byte[pContent.Length];
                // A single Read call is assumed to fill the buffer, and stream lengths above
                // int.MaxValue do not fit the cast. Reading starts at the current position, not
                // from the beginning.
                pContent.Read(lBuffer, 0, (int)pContent.Length); // Fill the buffer with bytes.

                // The entry gets a random 32-hex-digit name, since a stream has no file name of
                // its own.
                ZipEntry lEntry = new ZipEntry(Guid.NewGuid().ToString("N"));
                lEntry.DateTime = DateTime.Now;
                lEntry.Size = lBuffer.Length;
                lCrc32.Reset();
                lCrc32.Update(lBuffer);
                lEntry.Crc = lCrc32.Value;
                zipOutStream.PutNextEntry(lEntry);
                zipOutStream.Write(lBuffer, 0, lBuffer.Length);

                zipOutStream.Finish();
                zipOutStream.Close();
            }
        }

        /// <summary>
        /// zip a stream
        /// </summary>
        /// <param name="pContent">zip stream content</param>
        /// <returns>returned zipped stream</returns>
        public static byte[] Zip(Stream pContent)
        {
            // Same as the overload above, but the archive is built in memory and returned as
            // bytes.
            ICSharpCode.SharpZipLib.Checksum.Crc32 lCrc32 = new ICSharpCode.SharpZipLib.Checksum.Crc32();
            byte[] lResult = null;

            using (MemoryStream lMemoryStream = new MemoryStream())
            {
                using (ZipOutputStream zipOutStream = new ZipOutputStream(lMemoryStream))
                {
                    byte[] lBuffer = new byte[pContent.Length];
                    pContent.Read(lBuffer, 0, (int)pContent.Length); // Fill the buffer with bytes.

                    ZipEntry entry = new ZipEntry(Guid.NewGuid().ToString("N"));
                    entry.DateTime = DateTime.Now;
                    entry.Size = lBuffer.Length;
                    lCrc32.Reset();
                    lCrc32.Update(lBuffer);
                    entry.Crc = lCrc32.Value;
                    zipOutStream.PutNextEntry(entry);

                    zipOutStream.Write(lBuffer, 0, lBuffer.Length);

                    zipOutStream.Finish();
                    zipOutStream.Close();

                    // Contents of the finished stream as byte array.
                    lResult = lMemoryStream.ToArray();
                }
            }
            return lResult;
        }

        /// <summary>
        /// zip a stream into a single entry with the given file name
        /// </summary>
        /// <param name="pContent">zip stream content</param>
        /// <param name="pFilename">name of the entry in the archive</param>
        /// <returns>returned zipped stream</returns>
        public static byte[] Zip(Stream pContent, string pFilename)
        {
            // Same as the overload above, but the caller chooses the entry name.
            ICSharpCode.SharpZipLib.Checksum.Crc32 lCrc32 = new ICSharpCode.SharpZipLib.Checksum.Crc32();
            byte[] lResult = null;

            using (MemoryStream lMemoryStream = new MemoryStream())
            {
                using (ZipOutputStream zipOutStream = new ZipOutputStream(lMemoryStream))
                {
                    byte[] lBuffer = new byte[pContent.Length];
                    pContent.Read(lBuffer, 0, (int)pContent.Length); // Fill the buffer with bytes.

                    ZipEntry lEntry = new ZipEntry(pFilename);
                    lEntry.DateTime = DateTime.Now;
                    lEntry.Size = lBuffer.Length;
                    lCrc32.Reset();
                    lCrc32.Update(lBuffer);
                    lEntry.Crc = lCrc32.Value;
                    zipOutStream.PutNextEntry(lEntry);

                    zipOutStream.Write(lBuffer, 0, lBuffer.Length);

                    zipOutStream.Finish();
                    zipOutStream.Close();

                    // Contents of the finished stream as byte array.
                    lResult = lMemoryStream.ToArray();
                }
            }
            return lResult;
        }

        /// <summary>
        /// unzip a stream
        /// </summary>
        /// <param name="pContent">compressed stream</param>
        /// <param name="pResult">returned uncompressed stream</param>
        public static void UnZip(Stream pContent, ref Stream pResult)
        {
            // memory to theEntry
            using (ZipInputStream s = new ZipInputStream(pContent))
            {
                ZipEntry theEntry = s.GetNextEntry();

                while (theEntry != null)
                {
                    int size = 2048;
                    byte[] data = new byte[size];
                    while (true)
                    {
                        size = s.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            pResult.Write(data, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                    theEntry = s.GetNextEntry();
                }
            }
        }


        /// <summary>
        /// Creates a file archive from a directory, including the pDirectoryInfo argument 
        /// subdirectories. The byte stream returned represents the file archive.
        /// </summary>
        /// <param name="pDirectoryInfo">The directory to archive.</param>
        /// <param name="pFilesList">A list of only those files to archive. 
        /// If this value is null, all files are archived.</param>
        /// <param name="pFilePattern">Filters the types of files to archive, for example
        /// "*.trx". If this value is null, the default is to include all files.</param>
        /// <returns>A byte array in zip format.</returns>
        public static byte[] Zip(DirectoryInfo pDirectoryInfo, List<String> pFilesList, String pFilePattern)
        {
            // Both null and empty fall back to matching all files.
            if (String.IsNullOrEmpty(pFilePattern))
            {
                pFilePattern = "*";
            }

            ICSharpCode.SharpZipLib.Checksum.Crc32 lCrc32 = new ICSharpCode.SharpZipLib.Checksum.Crc32();
            byte[] lResult = null;

            using (MemoryStream lMemoryStream = new MemoryStream())
            {
                using (ZipOutputStream zipOutStream = new ZipOutputStream(lMemoryStream))
                {
                    // Subdirectories are searched too. A file is included only when its full path
                    // appears in pFilesList, or always when pFilesList is null.
                    foreach (FileInfo lFileInfo in pDirectoryInfo.GetFiles(pFilePattern, SearchOption.AllDirectories))
                    {
                        if ((pFilesList == null) || pFilesList.Contains(lFileInfo.FullName))
                        {
                            byte[] lBuffer = new byte[lFileInfo.Length];

                            using (FileStream lFileStream = lFileInfo.OpenRead())
                            {
                                lFileStream.Read(lBuffer, 0, (int)lFileInfo.Length); // Fill the buffer with bytes.
                            }

                            // The entry name is the absolute path of the file, not a path relative
                            // to pDirectoryInfo.
                            ZipEntry entry = new ZipEntry(lFileInfo.FullName);
                            entry.DateTime = DateTime.Now;
                            entry.Size = lBuffer.Length;
                            lCrc32.Reset();
                            lCrc32.Update(lBuffer);
                            entry.Crc = lCrc32.Value;

                            zipOutStream.PutNextEntry(entry);

                            zipOutStream.Write(lBuffer, 0, lBuffer.Length);

                            // Get the properties of the buffered stream.
                            lResult = lMemoryStream.GetBuffer(); // Contents of stream as byte array.
                        }
                    }

                    // Only Flush is called here. Finish runs when the using block disposes the
                    // stream, which is why the bytes are read after that block.
                    zipOutStream.Flush();
                }
                lResult = lMemoryStream.ToArray();
            }

            return lResult;
        }

        /// <summary>
        /// Creates a file archive from a dictionary of file names and contents.
        /// The byte stream returned represents the file archive.
        /// </summary>
        /// <param name="pFileList">A dictionary containing a list of files to zip.</param>
        /// <returns>A byte array in zip format.</returns>
        public static byte[] Zip(Dictionary<String, byte[]> pFileList)
        {
            ICSharpCode.SharpZipLib.Checksum.Crc32 lCrc32 = new ICSharpCode.SharpZipLib.Checksum.Crc32();
            byte[] lResult = null;

            using (MemoryStream lMemoryStream = new MemoryStream())
            {
                using (ZipOutputStream zipOutStream = new ZipOutputStream(lMemoryStream))
                {
                    // Each key becomes an entry name, and its value is stored as the entry
                    // content.
                    foreach (String lKey in pFileList.Keys)
                    {
                        byte[] lBuffer = pFileList[lKey];

                        ZipEntry entry = new ZipEntry(lKey);
                        entry.DateTime = DateTime.Now;
                        entry.Size = lBuffer.Length;
                        lCrc32.Reset();
                        lCrc32.Update(lBuffer);
                        entry.Crc = lCrc32.Value;

                        zipOutStream.PutNextEntry(entry);

                        zipOutStream.Write(lBuffer, 0, lBuffer.Length);

                        // Get the properties of the buffered stream.
                        lResult = lMemoryStream.GetBuffer(); // Contents of stream as byte array.

                    }

                    zipOutStream.Flush();
                }
                lResult = lMemoryStream.ToArray();
            }

            return lResult;
        }

        /// <summary>
        /// Unzips a zipped stream and outputs a directory.
        /// </summary>
        /// <param name="pContent">A zip stream.</param>
        public static void UnZip(Stream pContent)
        {
            // memory to theEntry
            using (ZipInputStream lZipInputStream = new ZipInputStream(pContent))
            {
                ZipEntry lZipEntry = lZipInputStream.GetNextEntry();

                while (lZipEntry != null)
                {
                    if (!IsInsideFolder(Directory.GetCurrentDirectory(), lZipEntry.Name))
                    {
                        // Entries that resolve outside the folder are skipped.
                    }
                    else if (lZipEntry.IsDirectory && !Directory.Exists(lZipEntry.Name))
                    {
                        Directory.CreateDirectory(lZipEntry.Name);
                    }
                    else if (lZipEntry.IsFile)
                    {
                        // The entry is read in chunks until its end.
                        byte[] lBuffer = ReadEntry(lZipInputStream);
               
                        File.WriteAllBytes(lZipEntry.Name, lBuffer);
                    }

                    lZipEntry = lZipInputStream.GetNextEntry();
                }
            }
        }

        /// <summary>
        /// Unzips a zipped stream into memory.
        /// </summary>
        /// <param name="pContent">A zip stream.</param>
        /// <returns>A dictionary collection of the unzipped files.</returns>
        public static Dictionary<String, byte[]> UnZipToCollection(Stream pContent)
        {
            Dictionary<String, byte[]> lResult = new Dictionary<string, byte[]>();

            // memory to theEntry
            using (ZipInputStream lZipInputStream = new ZipInputStream(pContent))
            {
                // When the first entry cannot be read, the result is an empty dictionary instead
                // of an exception. Failures on later entries still throw.
                ZipEntry lZipEntry = null;
                
                try
                {
                    lZipEntry = lZipInputStream.GetNextEntry();
                }
                catch
                {
                }

                while (lZipEntry != null)
                {
                    if (lZipEntry.IsFile)
                    {
                        byte[] lBuffer = ReadEntry(lZipInputStream);

                        // Add throws when two entries have the same name.
                        lResult.Add(lZipEntry.Name, lBuffer);
                    }

                    lZipEntry = lZipInputStream.GetNextEntry();
                }
            }

            return lResult;
        }

        /// <summary>
        /// Reads the current entry of a zip stream to its end.
        /// </summary>
        private static byte[] ReadEntry(ZipInputStream pZipInputStream)
        {
            using (MemoryStream lMemoryStream = new MemoryStream())
            {
                byte[] lData = new byte[2048];
                int lSize;
                while ((lSize = pZipInputStream.Read(lData, 0, lData.Length)) > 0)
                {
                    lMemoryStream.Write(lData, 0, lSize);
                }
                return lMemoryStream.ToArray();
            }
        }

        /// <summary>
        /// Tells whether a path resolves inside the given folder.
        /// </summary>
        private static bool IsInsideFolder(string pFolder, string pPath)
        {
            string lRoot = Path.GetFullPath(pFolder + "/");
            return Path.GetFullPath(pPath).StartsWith(lRoot, StringComparison.Ordinal);
        }

        /// <summary>
        /// Extracts a zip file next to itself.
        /// </summary>
        /// <param name="pZipFilename">Name of zip file to extract</param>
        /// <returns>The list of extracted file paths.</returns>
        public static List<String> UnZip(String pZipFilename)
        {
            List<string> lExtractedFilesList;
            UnZip(pZipFilename, out lExtractedFilesList);
            return lExtractedFilesList;
        }

        /// <summary>
        /// Extracts a zip file next to itself.
        /// </summary>
        /// <param name="pZipFilename">Name of zip file to extract</param>
        /// <param name="extractedFilesList">The list of extracted file paths.</param>
        public static void UnZip(string pZipFilename, out List<string> extractedFilesList)
        {
            extractedFilesList = new List<string>();
            
            if (File.Exists(pZipFilename))
            {
                // memory to theEntry
                using (ZipInputStream lZipInputStream = new ZipInputStream(File.OpenRead(pZipFilename)))
                {
                    ZipEntry lZipEntry = lZipInputStream.GetNextEntry();
                    string lPath = Path.GetDirectoryName(pZipFilename);
                    while (lZipEntry != null)
                    {
                        if (!IsInsideFolder(lPath, lPath + "/" + lZipEntry.Name))
                        {
                            // Entries that resolve outside the folder are skipped.
                        }
                        else if (lZipEntry.IsDirectory && !Directory.Exists(lZipEntry.Name == null ? lPath : lPath + "/" + lZipEntry.Name))
                        {
                            Directory.CreateDirectory(lPath + "/" + lZipEntry.Name);
                        }
                        else if (lZipEntry.IsFile)
                        {
                            byte[] lBuffer = ReadEntry(lZipInputStream);

                            // Parent folders are created here, since file entries can appear
                            // without any directory entry before them.
                            string lDirectoryPath = Path.GetDirectoryName(lPath + "/" + lZipEntry.Name);
                            if (!Directory.Exists(lDirectoryPath))
                            {
                                Directory.CreateDirectory(lDirectoryPath);
                            }

                            string lFilename = lPath + "/" + lZipEntry.Name;

                            extractedFilesList.Add(lFilename);
                            File.WriteAllBytes(lFilename, lBuffer);
                        }


                        // A read error on a later entry stops extraction quietly. Files already
                        // written stay on disk and in the list.
                        try
                        {
                            lZipEntry = lZipInputStream.GetNextEntry();
                        }
                        catch
                        {
                            lZipEntry = null;
                        }

                    }
                }
            }
        }
    }
}
