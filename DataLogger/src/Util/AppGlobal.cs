/*
 * Holds absolute folder paths, computed once when the class is first used: the public Downloads
 * directory on shared external storage, an application root folder inside it, and a default
 * session folder inside that root.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.IO;

namespace DataLogger.Util
{
    public class AppGlobal
    {

		public static readonly string EXTERNAL_DOWNLOAD_PATH =
			global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryDownloads).AbsolutePath;

		public static readonly string APP_ROOT_FOLDER = Path.Combine(EXTERNAL_DOWNLOAD_PATH,"DelsysDataLogger");
		public static readonly string APP_DEFAULT_SESSION = Path.Combine(APP_ROOT_FOLDER, "DefaultSession");

	}
}
