/*
 * Extracts zip archives into a folder, packs a list of files into a flat zip, and computes a
 * file's MD5 together with its size. Decompress resolves each entry's path and checks it with
 * IsInsideFolder, so only entries landing inside the target folder are written. Compress stamps
 * every entry with the shared date_time value, so entry times do not depend on the files' own
 * modification times.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading;
using System.Security.Cryptography;

/// <summary>
/// 压缩文件类
/// </summary>
public static class JhZip
{
    /// <summary>
    /// Fixed timestamp given to every entry that Compress writes.
    /// </summary>
    public static DateTime date_time = DateTime.Parse ("2000-1-1");

    public static void Decompress (string GzipFile, string targetPath)
    {
        // Use a variable for the path to unzip
        string FolderToUnzipTo = targetPath;

        if (!Directory.Exists (FolderToUnzipTo)) {
            Directory.CreateDirectory (FolderToUnzipTo);
        }

        string OutputMessage = FolderToUnzipTo;

        // The trailing separator makes the prefix test in IsInsideFolder exact: with base
        // /data/out/, a path under /data/out2 does not match, whereas a bare /data/out would.
        string baseFullPath = Path.GetFullPath (FolderToUnzipTo);
        if (!baseFullPath.EndsWith (Path.DirectorySeparatorChar.ToString ()) && !baseFullPath.EndsWith (Path.AltDirectorySeparatorChar.ToString ())) {
            baseFullPath += Path.DirectorySeparatorChar;
        }
        OutputMessage = baseFullPath;

        byte[] data = new byte[2048];
        int size = 2048;

        ZipEntry theEntry = null;

        using (ZipInputStream s = new ZipInputStream (File.OpenRead (GzipFile))) {

            while ((theEntry = s.GetNextEntry ()) != null) {

                // Entry names with ".." segments or absolute paths resolve outside the base
                // folder, and such entries are skipped.
                if (!IsInsideFolder (baseFullPath, OutputMessage + theEntry.Name)) {
                    continue;
                }

                if (theEntry.IsDirectory) {

                    if (!Directory.Exists (OutputMessage + theEntry.Name)) {
                        Directory.CreateDirectory (OutputMessage + theEntry.Name);
                    }

                } else if (theEntry.Name != String.Empty) {
                    // Creates the parent folders of nested entries first, because File.Create
                    // fails when the directory is missing; a file that already exists is
                    // overwritten.
                    if (theEntry.Name.Contains ("/")) {
                        string imgPath = theEntry.Name.Remove (theEntry.Name.LastIndexOf ("/") + 1);
                        if (!Directory.Exists (OutputMessage + imgPath) && IsInsideFolder (baseFullPath, OutputMessage + imgPath)) {
                            Directory.CreateDirectory (OutputMessage + imgPath);
                        }
                    }
                    using (FileStream streamWriter = File.Create (OutputMessage + theEntry.Name)) {
                        // Copies the entry in 2048-byte chunks until Read returns 0 at its end.
                        while (true) {
                            size = s.Read (data, 0, data.Length);
                            if (size > 0) {
                                streamWriter.Write (data, 0, size);
                            } else {
                                break;
                            }
                        }

                        streamWriter.Close ();

                    }
                }
            }

            s.Close ();
        }
    }

    /// <summary>
    /// Uses ordinal, case-sensitive comparison. The second test accepts the base folder itself when
    /// it is given without a trailing separator.
    /// </summary>
    private static bool IsInsideFolder (string baseFullPath, string path)
    {
        string fullPath = Path.GetFullPath (path);
        if (fullPath.StartsWith (baseFullPath, StringComparison.Ordinal)) {
            return true;
        }
        return string.Equals (fullPath + Path.DirectorySeparatorChar, baseFullPath, StringComparison.Ordinal)
            || string.Equals (fullPath + Path.AltDirectorySeparatorChar, baseFullPath, StringComparison.Ordinal);
    }

    /// <summary>
    /// 压缩文件
    /// </summary>
    /// <param name="fileNames">要压缩的文件</param>
    /// <param name="GzipFileName">压缩到哪个文件</param>
    /// <param name="CompressionLevel">压缩级别</param>
    /// <param name="SleepTimer">线程休眠，防止镜像复制时出错</param>
    public static void Compress (List<FileInfo> fileNames, string GzipFileName, int CompressionLevel, int SleepTimer)
    {
        ZipOutputStream zipOutStream = new ZipOutputStream (File.Create (GzipFileName));

        try {
            zipOutStream.SetLevel (CompressionLevel);

            foreach (FileInfo fileName in fileNames) {
                FileStream streamReader = null;

                // A file that cannot be opened, for example one that is missing or locked, is
                // skipped silently.
                try {
                    streamReader = fileName.Open (FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                } catch {
                    continue;
                }

                byte[] buffer = new byte[2048];
                int size = 2048;
                // Entries are named by file name only, so same-named files from different folders
                // become duplicate entry names.
                ZipEntry theEntry = new ZipEntry (Path.GetFileName (fileName.Name));
                theEntry.DateTime = date_time;
                zipOutStream.PutNextEntry (theEntry);

                while (true) {
                    size = streamReader.Read (buffer, 0, size);
                    if (size > 0) {
                        zipOutStream.Write (buffer, 0, size);
                    } else
                        break;
                }

                streamReader.Close ();

                Thread.Sleep (SleepTimer);
            }

        } finally {
            // Finish writes the archive's central directory, and the finally block makes it run
            // even if copying throws.
            zipOutStream.Finish ();
            zipOutStream.Close ();
        }
    }

    /// <summary>
    /// 获取MD5码(字符串)
    /// </summary>
    /// <returns>The MD5 by hash algorithm.</returns>
    public static string getMD5ByHashAlgorithm (string path)
    {
        if (!File.Exists (path))
            throw new ArgumentException (string.Format ("<{0}>, 不存在", path));

        int bufferSize = 1024 * 16;//自定义缓冲区大小16K
        byte[] buffer = new byte[bufferSize];
        Stream inputStream = File.Open (path, FileMode.Open, FileAccess.Read, FileShare.Read);
        HashAlgorithm hashAlgorithm = new MD5CryptoServiceProvider ();
        int readLength = 0;//每次读取长度
        var output = new byte[bufferSize];
        // Streams the file through the hash one block at a time, so a large file is never loaded
        // whole.
        while ((readLength = inputStream.Read (buffer, 0, buffer.Length)) > 0) {
            //计算MD5
            hashAlgorithm.TransformBlock (buffer, 0, readLength, output, 0);
        }
        // Appends the size in megabytes as a float; a 1,572,864-byte file gives "|1.5".
        string size = "|" + ((float)inputStream.Length / 1024 / 1024);

        //完成最后计算，必须调用(由于上一部循环已经完成所有运算，所以调用此方法时后面的两个参数都为0) 
        hashAlgorithm.TransformFinalBlock (buffer, 0, 0);
        string md5 = BitConverter.ToString (hashAlgorithm.Hash);
        hashAlgorithm.Clear ();
        inputStream.Close ();

        // The result is 32 uppercase hex digits with the dashes removed, followed by the size
        // suffix.
        md5 = md5.Replace ("-", ""); 
        md5 += size;
        return md5;
    }
}
