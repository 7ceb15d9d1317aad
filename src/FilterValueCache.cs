/*
 * Keeps one filter value string per app server, account, user and filter as a text file under the
 * Filter directory of the application's isolated storage. Each file name joins appServerId, accId,
 * userId and filterId with '$' in that order, so save, load, delete and existence checks must all
 * be given the same four values. Each method opens the store on every call and swallows
 * exceptions. Save and delete then simply do nothing, while load returns an empty string and the
 * existence check returns false.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.IO;
using UFIDA.U8.Controls;
using UFIDA.U8.Framework.Lib.Context;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    internal class FilterValueCache
    {

        /// <summary>
        /// Process-wide dictionaries shared by every caller. The setters below replace a whole
        /// dictionary instead of merging into it.
        /// </summary>
        static Dictionary<string, string> _filterValueDic = new Dictionary<string, string>();
        static Dictionary<string, string[]> _filterReportValueDic = new Dictionary<string, string[]>();

        internal static Dictionary<string, string> FilterValueDic
        {
            get { return _filterValueDic; }
            set { _filterValueDic = value; }
        }

        internal static Dictionary<string, string[]> FilterReportValueDic
        {
            get { return _filterReportValueDic; }
            set { _filterReportValueDic = value; }
        }

        //保存过滤值
        public static void SaveFilterValueCache(string filterValue, string userId, string filterId, string accId, string appServerId)
        {
            try
            {
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string directory = "Filter";
                    if (!isoFile.DirectoryExists(directory)) { isoFile.CreateDirectory("Filter"); }
                    // Example: appServerId "s1", accId "001", userId "u1" and filterId "F1" give
                    // the file s1$001$u1$F1.txt inside Filter.
                    var path = Path.Combine("Filter", appServerId + "$" + accId + "$" + userId + "$" + filterId + ".txt");

                    // The old file is deleted first, so the saved text fully replaces the earlier
                    // value.
                    if (isoFile.FileExists(path)) { isoFile.DeleteFile(path); }
                    IsolatedStorageFileStream fileStream = isoFile.CreateFile(path);
                    using (StreamWriter writer = new StreamWriter(fileStream))
                    {
                        writer.Write(filterValue);
                    }
                    fileStream.Close();

                }
            }
            catch (Exception)
            {

            }
        }

        //获取过滤值
        public static string LoadFilterValueCache(string userId, string filterId, string accId, string appServerId)
        {
            try
            {

                string result = null;
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string path = Path.Combine("Filter", appServerId + "$" + accId + "$" + userId + "$" + filterId + ".txt");

                    // A missing file leaves result null, which is different from the empty string
                    // returned after an exception.
                    if (isoFile.FileExists(path))
                    {
                        using (StreamReader reader = new StreamReader(isoFile.OpenFile(path, FileMode.Open, FileAccess.Read)))
                        {
                            result = reader.ReadToEnd();
                        }
                    }
                }
                return result;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Deleting a cache file that does not exist does nothing, and errors are ignored.
        /// </summary>
        public static void DeleteFilterValueCache(string userId, string filterId, string accId, string appServerId)
        {
            try
            {
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string path = Path.Combine("Filter", appServerId + "$" + accId + "$" + userId + "$" + filterId + ".txt");
                    if (isoFile.FileExists(path))
                    {
                        isoFile.DeleteFile(path);
                    }
                }
            }
            catch (Exception)
            { }
        }

        public static bool BExistPath(string userId, string filterId, string accId, string appServerId)
        {
            try
            {
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    var path = Path.Combine("Filter", appServerId + "$" + accId + "$" + userId + "$" + filterId + ".txt");
                    // The check gives false both for a missing file and when the storage cannot be
                    // read.
                    if (isoFile.FileExists(path))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        //FilterValueCache 删除所有
        internal static void DeleteFilterValueCacheDirectory()
        {
            try
            {
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string directory = "Filter";
                    if (isoFile.DirectoryExists(directory))
                    {
                        // GetFileNames returns bare names, so each one is combined with Filter
                        // again before it is deleted.
                        string fileName = Path.Combine("Filter", "*.*");
                        string[] filenames = isoFile.GetFileNames(fileName);
                        foreach (var file in filenames)
                        {
                            string fileDirectory = Path.Combine("Filter", file);
                            if (isoFile.FileExists(fileDirectory))
                            {
                                isoFile.DeleteFile(fileDirectory);
                            }
                        }
                        // The files are removed first because an isolated storage directory can
                        // only be deleted once it is empty.
                        isoFile.DeleteDirectory(directory);
                    }
                }
            }
            catch (Exception)
            { }
        }
    }
}
