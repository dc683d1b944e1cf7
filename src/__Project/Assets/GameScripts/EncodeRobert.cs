/*
 * Converts Chinese text between simplified and traditional script through native OpenCC calls.
 * SCTCConvert picks the s2t or t2s config and takes a cached converter handle. It passes the text
 * as NUL-terminated UTF-8, then copies the native result back into a string before freeing it.
 * Handles are opened once per config, shared by all instances under one lock and closed together
 * at process exit.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace EncodeMy
{
    /// <summary>
    /// 简繁体类型：SC 简体中文，TC 繁体中文
    /// </summary>
    public enum ConvertType
    {
        SC,
        TC
    }

    /// <summary>
    /// 简繁体转换（ChineseStringUtility 调用），由系统的 OpenCC 库（Debian 包 libopencc1.1）完成：
    /// 简体→繁体用 s2t.json，繁体→简体用 t2s.json。
    /// </summary>
    public class EncodeRobert
    {
        /// <summary>
        /// The native library is loaded by this file name, so the platform loader must be able to
        /// find it.
        /// </summary>
        const string LibName = "libopencc.so.1.1";
        const string ConfigDir = "/usr/share/opencc/";

        [DllImport(LibName)]
        static extern IntPtr opencc_open(byte[] configFileName);

        [DllImport(LibName)]
        static extern IntPtr opencc_convert_utf8(IntPtr opencc, byte[] input, UIntPtr length);

        [DllImport(LibName)]
        static extern void opencc_convert_utf8_free(IntPtr str);

        [DllImport(LibName)]
        static extern int opencc_close(IntPtr opencc);

        //每个配置只打开一次（载入词典较慢），进程结束时关闭
        static readonly Dictionary<string, IntPtr> openedConverters = new Dictionary<string, IntPtr>();
        /// <summary>
        /// Guards the handle cache and every native call, so conversions run one at a time across
        /// all instances.
        /// </summary>
        static readonly object converterLock = new object();
        /// <summary>
        /// Makes sure the ProcessExit handler is attached only once; it is only changed under
        /// converterLock.
        /// </summary>
        static bool closeRegistered;

        /// <summary>
        /// 把 text 从 from 转换为 to（简体/繁体）；from 与 to 相同时原样返回
        /// </summary>
        public string SCTCConvert(ConvertType from, ConvertType to, string text)
        {
            // Null or empty text and same-type requests return without touching the native
            // library.
            if (string.IsNullOrEmpty(text) || from == to)
            {
                return text;
            }
            string config = from == ConvertType.SC ? "s2t.json" : "t2s.json";
            lock (converterLock)
            {
                IntPtr converter = getConverter(config);
                byte[] input = Encoding.UTF8.GetBytes(text);
                // One extra zero byte ends the buffer, and the length passed leaves it out: "汉" is
                // 3 UTF-8 bytes, so a 4-byte buffer with length 3.
                byte[] inputZ = new byte[input.Length + 1];//以 '\0' 结尾
                Buffer.BlockCopy(input, 0, inputZ, 0, input.Length);
                IntPtr result = opencc_convert_utf8(converter, inputZ, (UIntPtr)input.Length);
                // A null result means nothing was allocated, so there is nothing to free.
                if (result == IntPtr.Zero)
                {
                    throw new InvalidOperationException("OpenCC " + config + ": conversion failed");
                }
                try
                {
                    return readUtf8(result);
                }
                finally
                {
                    // The native string is freed in finally, so it is released even if decoding
                    // throws.
                    opencc_convert_utf8_free(result);
                }
            }
        }

        static IntPtr getConverter(string config)
        {
            IntPtr converter;
            if (openedConverters.TryGetValue(config, out converter))
            {
                return converter;
            }
            // The config under ConfigDir is used if that file exists; otherwise the bare file name
            // is passed to OpenCC as it is.
            string path = System.IO.File.Exists(ConfigDir + config) ? ConfigDir + config : config;
            converter = opencc_open(toUtf8Z(path));
            // OpenCC's open call reports failure as -1; zero is rejected as well, and a failed
            // config is not cached, so the next call tries again.
            if (converter == new IntPtr(-1) || converter == IntPtr.Zero)
            {
                throw new InvalidOperationException("OpenCC: cannot open " + path);
            }
            openedConverters[config] = converter;
            if (!closeRegistered)
            {
                closeRegistered = true;
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => closeAll();
            }
            return converter;
        }

        static void closeAll()
        {
            lock (converterLock)
            {
                foreach (IntPtr converter in openedConverters.Values)
                {
                    opencc_close(converter);
                }
                // Clearing the cache means a later call would open a fresh handle instead of using
                // a closed one.
                openedConverters.Clear();
            }
        }

        static byte[] toUtf8Z(string s)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            byte[] z = new byte[bytes.Length + 1];
            Buffer.BlockCopy(bytes, 0, z, 0, bytes.Length);
            return z;
        }

        static string readUtf8(IntPtr p)
        {
            int length = 0;
            // OpenCC returns no length, so the terminating zero byte is found by scanning.
            while (Marshal.ReadByte(p, length) != 0)
            {
                length++;
            }
            byte[] bytes = new byte[length];
            Marshal.Copy(p, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
