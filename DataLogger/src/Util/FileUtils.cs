/*
 * Static helpers that rename a file in place, reconcile the shared settings' file-record table
 * with the folders that exist on disk, and thin a list evenly. The remaining helpers format byte
 * or megabyte counts as readable size strings. UpdateFileRecordTable reads and changes the
 * singleton's AppSetting directly.
 */
using Android.Database;
using Android.OS;
using Android.Provider;
using Android.Content;
using Android.Net;
using Android.Support.V4.Content;
using Java.IO;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using DataLogger.Util;
using DataLogger.TaltarexGlobal;

namespace DataLogger.Util
{
    public static class FileUtils
    {





        /// <summary>
        /// Keeps the directory part of src, everything before its last '/', and joins dst to it.
        /// For example, "/a/b/old.csv" with "new.csv" gives "/a/b/new.csv". src must contain a '/',
        /// or Substring throws. The new path is returned whatever RenameTo reports.
        /// </summary>
        public static string RenameFileName(string src, string dst)
        {
            string _new_path_file = Path.Combine(src.Substring(0, src.LastIndexOf("/")), dst);
            Java.IO.File f = new Java.IO.File(src);
            Java.IO.File f2 = new Java.IO.File(_new_path_file);
            f.RenameTo(f2);

            return _new_path_file;
        }


        public static void UpdateFileRecordTable(string newFileNamePath = null)
        {
            // The loop runs over a copied list so that entries can be removed from the dictionary
            // during iteration. Records whose SessionName no longer exists on disk are dropped.
            List<KeyValuePair<string, FileRecord>> ls = TaltarexGlobal.Singleton.Instance.AppSetting._FileRecordDictionary.ToList();
            foreach (KeyValuePair<string, FileRecord> pair in ls)
            {
                Java.IO.File f = new Java.IO.File(pair.Value.SessionName);
                if (!f.Exists())
                {
                    TaltarexGlobal.Singleton.Instance.AppSetting._FileRecordDictionary.Remove(pair.Key);
                }
            }

            //save / update default folder
            string _default_data_location = TaltarexGlobal.Singleton.Instance.AppSetting._DefaultDataLocation;
            // The default data folder is created if it is missing and then registered in the table
            // under its own path.
            Java.IO.File ff = new Java.IO.File(_default_data_location);
            if (!ff.Exists())
            {
                ff.Mkdirs();
            }
            
            if (!TaltarexGlobal.Singleton.Instance.AppSetting._FileRecordDictionary.ContainsKey(_default_data_location))
            {
                TaltarexGlobal.Singleton.Instance.AppSetting._FileRecordDictionary.Add(_default_data_location, new FileRecord(_default_data_location));
            }


            //save/ update Favourite Data Location, if not set, save default location
            string _fav_path = TaltarexGlobal.Singleton.Instance.AppSetting._FavouriteDataLocation;
            Java.IO.File f2 = new Java.IO.File(_fav_path);

            // If the favourite folder no longer exists, it is replaced by newFileNamePath when one
            // is given and otherwise by the default location. Either way, the resulting favourite
            // path is then added to the table if it is absent.
            if (!f2.Exists())
            {
                if (newFileNamePath != null)
                {
                    TaltarexGlobal.Singleton.Instance.AppSetting._FavouriteDataLocation = newFileNamePath;
                    _fav_path = TaltarexGlobal.Singleton.Instance.AppSetting._FavouriteDataLocation;


                }
                else
                {
                    TaltarexGlobal.Singleton.Instance.AppSetting._FavouriteDataLocation = TaltarexGlobal.Singleton.Instance.AppSetting._DefaultDataLocation;
                    _fav_path = TaltarexGlobal.Singleton.Instance.AppSetting._FavouriteDataLocation;

                }
            }

            if (!TaltarexGlobal.Singleton.Instance.AppSetting._FileRecordDictionary.ContainsKey(_fav_path))
            {
                TaltarexGlobal.Singleton.Instance.AppSetting._FileRecordDictionary.Add(_fav_path, new FileRecord(_fav_path));

            }
        }



        /// <summary>
        /// Keeps evenly spaced items: with scale = Count / n, item i is added when out_.Count
        /// equals i / scale, so indices 0, scale, 2·scale and so on are kept. For example, 10 items
        /// with n = 3 give scale 3 and keep indices 0, 3, 6 and 9. That is 4 items, because the
        /// remainder forms an extra bucket. A list no longer than n is returned as the same
        /// instance, and n must be positive.
        /// </summary>
        public static List<T> DownSampleList<T>(this List<T> list, int n)
        {
            // test preconditions
            List<T> out_ = new List<T>();
            if (list.Count <= n)
            {
                return list; // no need to be sampling
            }
            // calculate the scale
            int scale = list.Count / n;

            // select n elements from list
            for (int i = 0; i < list.Count; i++)
            {
                if (out_.Count == (i / scale))
                {
                    out_.Add(list[i]);
                }
            }
            // return the sampled list
            return out_;
        }

        /// <summary>
        /// Divides by 1024 until the value is below 1024 or the unit reaches TB, then formats up to
        /// two decimals with the unit. For example, 1536 gives "1.5 KB" and 5,000,000 gives "4.77
        /// MB".
        /// </summary>
        public static string FileSizeString(double len)
        {
            string[] sizes = { "B", "KB", "MB", "GB", "TB" };
            int order = 0;
            while (len >= 1024 && order < sizes.Length - 1)
            {
                order++;
                len = len / 1024;
            }

            // Adjust the format string to your preferences. For example "{0:0.#}{1}" would
            // show a single decimal place, and no space.
            return String.Format("{0:0.##} {1}", len, sizes[order]);

        }
        /// <summary>
        /// Applies the same scaling to a value already in megabytes. Because len is a long, each
        /// step truncates, so 3,500 gives "3 GB Available" rather than 3.42.
        /// </summary>
        public static string SystemStorage(long len)
        {
            string[] sizes = { "MB", "GB", "TB" };
            int order = 0;
            while (len >= (long)1024 && order < sizes.Length - 1)
            {
                order++;
                len = len / (long)1024;
            }

            // Adjust the format string to your preferences. For example "{0:0.#}{1}" would
            // show a single decimal place, and no space.
            return System.String.Format("{0:0.##} {1} Available", len, sizes[order]);
        }
    }


}
