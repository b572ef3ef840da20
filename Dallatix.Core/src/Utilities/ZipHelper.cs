/*
 * Builds and reads zip archives with SharpZipLib. Archives are built from files on disk, a stream,
 * a directory tree or a name-to-bytes dictionary, and are unpacked to a folder, a stream, the
 * current directory or a dictionary. Each builder reads an entry's full content into memory first,
 * so the entry's size and CRC-32 are set before PutNextEntry, and a single Crc32 object is reset
 * for each entry. Extractors walk the entries in order with GetNextEntry. The disk extractors that
 * keep entry paths test each target with IsInsideFolder and skip entries that resolve outside
 * their base folder.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

namespace Dallatix.Core.Utilities
{
    public class ZipHelper
    {
        public static void CreateZipFile(string[] pFileNames, string pZipFileName)
        {
            var crc = new Crc32();
            // ZipStrings.CodePage is a static library setting, so setting it to UTF-8 here changes
            // how entry names are encoded for all later zip work in the process, not only this
            // call.
            ZipStrings.CodePage = Encoding.UTF8.CodePage;

            using (var fileStreamOut = File.Create(pZipFileName))
            using (var zipOutStream = new ZipOutputStream(fileStreamOut))
            {
                foreach (string fileName in pFileNames)
                {
                    byte[] buffer = File.ReadAllBytes(fileName);
                    // Only the file name is stored, so folder structure is dropped, and two inputs
                    // with the same name in different folders give two entries with the same name.
                    var entry = new ZipEntry(Path.GetFileName(fileName))
                    {
                        DateTime = DateTime.Now,
                        Size = buffer.Length
                    };

                    // The Crc32 instance is shared across the loop; without Reset each value would
                    // include the bytes of earlier files.
                    crc.Reset();
                    crc.Update(buffer);
                    entry.Crc = crc.Value;

                    zipOutStream.PutNextEntry(entry);
                    zipOutStream.Write(buffer, 0, buffer.Length);
                }

                // Finish writes the central directory that makes the archive readable, before the
                // using blocks dispose the streams.
                zipOutStream.Finish();
                zipOutStream.Close();
            }
        }



        public static void ExtractZipFile(string pZipFileName, string pOutputPath)
        {

            ZipStrings.CodePage = Encoding.UTF8.CodePage;

            using (var zipInStream = new ZipInputStream(File.OpenRead(pZipFileName)))
            {
                ZipEntry entry;
                while ((entry = zipInStream.GetNextEntry()) != null)
                {
                    // Path.GetFileName flattens every entry into pOutputPath. A directory entry
                    // such as "docs/" yields an empty name and is skipped, and a later file with
                    // the same name overwrites an earlier one through File.Create.
                    var entryFileName = Path.GetFileName(entry.Name);
                    if (entryFileName != string.Empty)
                    {
                        using (var fileStreamOut = File.Create(Path.Combine(pOutputPath, entryFileName)))
                        {
                            int size = 2048;
                            var buffer = new byte[size];
                            while (true)
                            {
                                // Read returns data only from the current entry and returns 0 at
                                // its end, which ends the copy and lets GetNextEntry move on.
                                size = zipInStream.Read(buffer, 0, buffer.Length);

                                if (size > 0)
                                {
                                    fileStreamOut.Write(buffer, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Zip file
        /// </summary>
        /// <param name="pContent">Strem with the file to be zipped</param>
        /// <param name="pResult">Stream that will return the zip contents</param>
        public static void Zip(Stream pContent, ref Stream pResult)
        {
            var crc = new Crc32();
            using (var zipOutStream = new ZipOutputStream(pResult))
            {
                // With IsStreamOwner false, disposing the zip stream leaves pResult open so the
                // caller can still use it.
                zipOutStream.IsStreamOwner = false;
                byte[] buffer;
                using (var contentCopy = new MemoryStream())
                {
                    // The content is copied from pContent's current position into memory so its
                    // length and CRC are known before the entry header is written.
                    pContent.CopyTo(contentCopy);
                    buffer = contentCopy.ToArray();
                }

                // With no file name supplied, the entry gets a random name of 32 hex digits from
                // the GUID's "N" format.
                var entry = new ZipEntry(Guid.NewGuid().ToString("N"))
                {
                    DateTime = DateTime.Now,
                    Size = buffer.Length
                };

                crc.Reset();
                crc.Update(buffer);
                entry.Crc = crc.Value;

                zipOutStream.PutNextEntry(entry);
                zipOutStream.Write(buffer, 0, buffer.Length);

                zipOutStream.Finish();
                zipOutStream.Close();
            }
        }

        /// <summary>
        /// Zip file
        /// </summary>
        /// <param name="pContent">Strem with the file to be zipped</param>
        public static byte[] Zip(Stream pContent)
        {
            var crc = new Crc32();
            byte[] result = null;
            using (var innerStream = new MemoryStream())
            using (var zipOutStream = new ZipOutputStream(innerStream))
            {
                byte[] buffer;
                using (var contentCopy = new MemoryStream())
                {
                    pContent.CopyTo(contentCopy);
                    buffer = contentCopy.ToArray();
                }

                var entry = new ZipEntry(Guid.NewGuid().ToString("N"))
                {
                    DateTime = DateTime.Now,
                    Size = buffer.Length
                };

                crc.Reset();
                crc.Update(buffer);
                entry.Crc = crc.Value;

                zipOutStream.PutNextEntry(entry);
                zipOutStream.Write(buffer, 0, buffer.Length);

                zipOutStream.Finish();
                zipOutStream.Close();
                // Close also closes innerStream, because the zip stream owns it by default, but
                // MemoryStream.ToArray still returns the data after the stream is closed.
                result = innerStream.ToArray();

            }
            return result;
        }

        public static byte[] Zip(Stream pContent, string pFilename)
        {
            var crc = new Crc32();
            byte[] result = null;
            using (var innerStream = new MemoryStream())
            using (var zipOutStream = new ZipOutputStream(innerStream))
            {
                byte[] buffer;
                using (var contentCopy = new MemoryStream())
                {
                    pContent.CopyTo(contentCopy);
                    buffer = contentCopy.ToArray();
                }

                // Works like the overload above except that the caller chooses the entry name.
                var entry = new ZipEntry(pFilename)
                {
                    DateTime = DateTime.Now,
                    Size = buffer.Length
                };

                crc.Reset();
                crc.Update(buffer);
                entry.Crc = crc.Value;

                zipOutStream.PutNextEntry(entry);
                zipOutStream.Write(buffer, 0, buffer.Length);

                zipOutStream.Finish();
                zipOutStream.Close();
                result = innerStream.ToArray();

            }
            return result;
        }

        /// <summary>
        /// Unzip a file
        /// </summary>
        /// <param name="pContent">Strem with the file to be unzipped</param>
        /// <param name="pResult">Stream that will return the zip contents</param>
        public static void UnZip(Stream pContent, ref Stream pResult)
        {
            // Each entry's content is appended to pResult in order with nothing between entries,
            // so an archive with several entries yields their bytes joined together.
            using (var zipInStream = new ZipInputStream(pContent))
            {
                ZipEntry entry;
                while ((entry = zipInStream.GetNextEntry()) != null)
                {
                    int size = 2048;
                    var buffer = new byte[size];
                    while (true)
                    {
                        size = zipInStream.Read(buffer, 0, buffer.Length);

                        if (size > 0)
                        {
                            pResult.Write(buffer, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }

        public static byte[] Zip(DirectoryInfo pDirectoryInfo, List<string> pFilesList, string pFilePattern)
        {
            // A null or empty pattern matches every file, and the search includes all
            // subdirectories.
            if (string.IsNullOrEmpty(pFilePattern))
            {
                pFilePattern = "*";
            }
            var crc = new Crc32();
            byte[] result = null;
            using (var innerStream = new MemoryStream())
            {
                using (var zipOutStream = new ZipOutputStream(innerStream))
                {
                    foreach (FileInfo fileInfo in pDirectoryInfo.GetFiles(pFilePattern, SearchOption.AllDirectories))
                    {
                        // A null list selects every matched file; otherwise a file is kept only
                        // when its full path appears in the list exactly as GetFiles reports it.
                        if (pFilesList is null || pFilesList.Contains(fileInfo.FullName))
                        {
                            byte[] buffer = File.ReadAllBytes(fileInfo.FullName);
                            // Entries are named by the file's full path, not by a path relative to
                            // pDirectoryInfo.
                            var entry = new ZipEntry(fileInfo.FullName)
                            {
                                DateTime = DateTime.Now,
                                Size = buffer.Length
                            };

                            crc.Reset();
                            crc.Update(buffer);
                            entry.Crc = crc.Value;

                            zipOutStream.PutNextEntry(entry);
                            zipOutStream.Write(buffer, 0, buffer.Length);
                            result = innerStream.GetBuffer();

                        }
                    }
                    zipOutStream.Flush();
                }
                // Disposing the zip stream at the end of the inner using finishes the archive, so
                // the bytes are taken only after that; ToArray works on the closed MemoryStream.
                result = innerStream.ToArray();
            }
            return result;
        }

        public static byte[] Zip(Dictionary<string, byte[]> pFileList)
        {
            var crc = new Crc32();
            byte[] result = null;
            using (var innerStream = new MemoryStream())
            {
                using (var zipOutStream = new ZipOutputStream(innerStream))
                {
                    // Each key becomes an entry name and its value becomes the entry's content,
                    // written in the dictionary's enumeration order.
                    foreach (string filename in pFileList.Keys)
                    {

                        byte[] buffer = pFileList[filename];
                        var entry = new ZipEntry(filename)
                        {
                            DateTime = DateTime.Now,
                            Size = buffer.Length
                        };

                        crc.Reset();
                        crc.Update(buffer);
                        entry.Crc = crc.Value;

                        zipOutStream.PutNextEntry(entry);
                        zipOutStream.Write(buffer, 0, buffer.Length);
                        result = innerStream.GetBuffer();
                    }
                    zipOutStream.Flush();
                }
                result = innerStream.ToArray();
            }
            return result;
        }

        public static void UnZip(Stream pContent)
        {
            using (var zipInStream = new ZipInputStream(pContent))
            {
                ZipEntry entry;
                while ((entry = zipInStream.GetNextEntry()) != null)
                {
                    // Entries are extracted relative to the current directory, and any entry whose
                    // name resolves outside it, such as "../x", is skipped.
                    if (!IsInsideFolder(Directory.GetCurrentDirectory(), entry.Name))
                    {
                        continue;
                    }
                    if (entry.IsDirectory)
                    {
                        if (!Directory.Exists(entry.Name))
                        {
                            Directory.CreateDirectory(entry.Name);
                        }
                    }
                    else if (entry.IsFile)
                    {
                        using (var entryContent = new MemoryStream())
                        {
                            // CopyTo reads only to the end of the current entry, so each file gets
                            // just its own bytes.
                            zipInStream.CopyTo(entryContent);
                            File.WriteAllBytes(entry.Name, entryContent.ToArray());
                        }
                    }
                }
            }
        }

        public static Dictionary<string, byte[]> UnZipToCollection(Stream pContent)
        {
            Dictionary<string, byte[]> result = new Dictionary<string, byte[]>();
            using (var zipInStream = new ZipInputStream(pContent))
            {
                ZipEntry entry = null;
                // A failure reading the first entry, such as input that is not a zip, is swallowed
                // and yields an empty dictionary; failures on later entries still propagate.
                try
                {
                    entry = zipInStream.GetNextEntry();
                }
                catch { }
                while (entry != null)
                {
                    // Directory entries are left out. Keys are entry names including their folder
                    // parts, and a repeated name makes Dictionary.Add throw.
                    if (entry.IsFile)
                    {
                        using (var entryContent = new MemoryStream())
                        {
                            zipInStream.CopyTo(entryContent);
                            result.Add(entry.Name, entryContent.ToArray());
                        }
                    }
                    entry = zipInStream.GetNextEntry();
                }
            }
            return result;
        }

        public static List<string> UnZip(string pZipFilename)
        {
            List<string> extractedFileList;
            // Wraps the out-parameter overload and returns the paths of the files it wrote.
            ZipHelper.UnZip(pZipFilename, out extractedFileList);
            return extractedFileList;
        }

        public static void UnZip(string pZipFilename, out List<string> extractedFilesList)
        {
            extractedFilesList = new List<string>();
            // A missing zip file gives an empty list rather than an exception.
            if (File.Exists(pZipFilename))
            {
                using (var zipInStream = new ZipInputStream(File.OpenRead(pZipFilename)))
                {
                    ZipEntry entry = zipInStream.GetNextEntry();
                    // Entries are extracted into the folder that contains the zip file.
                    string basepath = Path.GetDirectoryName(Path.GetFullPath(pZipFilename));
                    while (entry != null)
                    {
                        // IsInsideFolder resolves ".." through GetFullPath, so an entry such as
                        // "../a.txt" fails this test and is neither created nor listed.
                        bool isInsideBase = IsInsideFolder(basepath + "/", basepath + "/" + entry.Name);
                        if (entry.IsDirectory && isInsideBase)
                        {
                            if (!Directory.Exists(basepath + "/" + entry.Name))
                            {
                                Directory.CreateDirectory(basepath + "/" + entry.Name);
                            }
                        }
                        else if (entry.IsFile && isInsideBase)
                        {
                            byte[] b;
                            using (var entryContent = new MemoryStream())
                            {
                                zipInStream.CopyTo(entryContent);
                                b = entryContent.ToArray();
                            }
                            // A file's parent folders are created even when the archive has no
                            // directory entry for them.
                            string entryPath = Path.GetDirectoryName(basepath + "/" + entry.Name);
                            if (!Directory.Exists(entryPath))
                            {
                                Directory.CreateDirectory(entryPath);
                            }
                            var extractedFilename = basepath + "/" + entry.Name;
                            // The path is recorded in its "/"-joined form without normalizing,
                            // before the bytes are written.
                            extractedFilesList.Add(extractedFilename);
                            File.WriteAllBytes(extractedFilename, b);
                        }
                        try
                        {
                            // An error reading the next entry ends the loop and keeps the files
                            // already written.
                            entry = zipInStream.GetNextEntry();
                        }
                        catch
                        {
                            entry = null;
                        }

                    }
                }
            }
        }

        private static bool IsInsideFolder(string pFolder, string pPath)
        {
            // Both paths are made absolute so that "." and ".." segments are resolved before the
            // comparison.
            string fullFolder = Path.GetFullPath(pFolder);
            // The trailing separator stops a sibling that shares a prefix from matching, so folder
            // "/data" does not accept "/database/x".
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullFolder += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(pPath);
            // The first test accepts anything under the folder and the second accepts the folder
            // itself, ignoring case; folder "/out" with path "/out/../etc/x" resolves to "/etc/x",
            // which does not start with "/out/", so the result is false.
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase)
                || (fullPath + Path.DirectorySeparatorChar).Equals(fullFolder, StringComparison.OrdinalIgnoreCase);
        }
    }
}
