/*
 * Collects a snapshot of device RAM and storage figures into a DeviceInformation object, with
 * every size in whole megabytes. Both static factories read RAM from the activity manager and
 * measure internal storage with StatFs. The async factory also scans the kernel mount table for a
 * removable card and test-writes a file to it. When a card is found it reads the card's capacity,
 * and otherwise it sets the card figures to zero. StorageInfo carries the three per-path figures
 * from the helper back to the factories.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using System;
using System.Linq;
using System.Threading.Tasks;
using static System.IO.File;
using File = System.IO.File;
using Java.IO;

namespace DataLogger.Util
{
	public class DeviceInformation
	{

		#region Properties

		// Power Properties
		public int BatteryRemainingChargePercent { get; set; }
		public string BatteryStatus { get; set; }

		// RAM Properties
		public long AvailableMainMemory { get; set; }
		public long TotalMainMemory { get; set; }
		public bool IsLowMainMemory { get; set; }

		// Internal Storage Properties
		public long TotalInternalStorage { get; set; }
		public long FreeInternalStorage { get; set; }
		public long AvailableInternalStorage { get; set; }

		// External Storage Properties (Uses MicroSD Card)
		public bool HasRemovableExternalStorage { get; set; }
		public bool CanWriteRemovableExternalStorage { get; set; }
		public long TotalRemovableExternalStorage { get; set; }
		public long AvailableRemovableExternalStorage { get; set; }
		public long FreeRemovableExternalStorage { get; set; }

		#endregion

		/// <summary>
		/// Measures the file system that holds path and returns its total, available and free space
		/// in megabytes. Available space is the part ordinary apps can use, while free space also
		/// counts reserved blocks.
		/// </summary>
		protected StorageInfo GetStorageInformation(string path)
		{
			StorageInfo data = new StorageInfo();
			StatFs stats = new StatFs(path);

			long total = 0;
			long free = 0;
			long available = 0;

			// The long-valued StatFs getters exist from API level 18. On older levels each int is
			// widened to long before the multiplication, so large volumes do not overflow int.
			if ((int)Build.VERSION.SdkInt >= 18)
			{
				long blockSize = stats.BlockSizeLong;
				total = stats.BlockCountLong * stats.BlockSizeLong;
				available = stats.AvailableBlocksLong * stats.BlockSizeLong;
				free = stats.FreeBlocksLong * stats.BlockSizeLong;
			}
			else
			{
				total = (long)stats.BlockCount * (long)stats.BlockSize;
				available = (long)stats.AvailableBlocks * (long)stats.BlockSize;
				free = (long)stats.FreeBlocks * (long)stats.BlockSize;
			}

			// Integer division by 1024 twice truncates to whole megabytes. For example,
			// 3,221,225,472 bytes becomes 3,072 MB, and anything under 1,048,576 bytes becomes 0.
			data.TotalSpace = total / 1024 / 1024;
			data.AvailableSpace = available / 1024 / 1024;
			data.FreeSpace = free / 1024 / 1024;

			return data;
		}

		/// <summary>
		/// Runs on a thread-pool task and reads /proc/mounts. It keeps the lines that mention
		/// "storage" and takes the first line that also contains "ext", "sd" and "vfat", ignoring
		/// case. It returns the space-separated field of that line containing "/storage/", or an
		/// empty string when no line or field matches.
		/// </summary>
		private Task<string> RemovableStoragePath()
		{
			return Task.Run(() =>
			{
				var mounts = File.ReadAllText("/proc/mounts").Split(new char[] { '\n', '\r' }).ToList();

				// This filter also drops the empty pieces left by splitting on both line-break
				// characters.
				mounts.RemoveAll(s => s.IndexOf("storage", StringComparison.OrdinalIgnoreCase) < 0);
				string reuslt = mounts.FirstOrDefault(s => s.IndexOf("ext", StringComparison.OrdinalIgnoreCase) >= 0 && s.IndexOf("sd", StringComparison.OrdinalIgnoreCase) >= 0 && s.IndexOf("vfat", StringComparison.OrdinalIgnoreCase) >= 0);

				if (!string.IsNullOrWhiteSpace(reuslt))
				{
					// A mount line lists device, mount point, type and options separated by
					// spaces. For example, "/dev/block/vold/179:1 /storage/sdcard1 vfat rw" yields
					// "/storage/sdcard1".
					string resultPath = reuslt.Split(' ').FirstOrDefault(s => s.IndexOf("/storage/", StringComparison.OrdinalIgnoreCase) >= 0);

					if (string.IsNullOrWhiteSpace(resultPath)) return string.Empty;

					return string.Format("{0}", resultPath);
				}
				return string.Empty;
			});
		}

		/// <summary>
		/// Tests write access on a background task by creating a uniquely named text file under
		/// path and deleting it. An exception in either the write or the delete makes the result
		/// false.
		/// </summary>
		private Task<bool> IsWriteable(string path)
		{
			return Task.Run(() =>
			{
				bool isWriteable = false;

				try
				{
					var testFile = String.Format("{0}/{1}.txt", path, System.Guid.NewGuid());
					File.WriteAllText(testFile, "some test text");
					File.Delete(testFile);
					isWriteable = true;
				}
				catch (Exception)
				{
				}

				return isWriteable;
			});
		}

		/// <summary>
		/// Synchronous factory that fills only the RAM and internal storage figures. The removable
		/// storage properties keep their defaults of false and 0.
		/// </summary>
		public static DeviceInformation GetLiteDeviceInformation(Context context)
		{
			DeviceInformation di = new DeviceInformation();
			ActivityManager actManager = context.GetSystemService(Context.ActivityService) as ActivityManager;
			ActivityManager.MemoryInfo memInfo = new ActivityManager.MemoryInfo();
		
			// RAM
			actManager.GetMemoryInfo(memInfo);
			// AvailMem and TotalMem are reported in bytes, so dividing twice by 1024 gives whole
			// megabytes.
			di.AvailableMainMemory = memInfo.AvailMem / 1024 / 1024;
			di.IsLowMainMemory = memInfo.LowMemory;
			di.TotalMainMemory = memInfo.TotalMem / 1024 / 1024;

			// Internal Storage
			StorageInfo intStorageInfo = di.GetStorageInformation(global::Android.OS.Environment.GetExternalStoragePublicDirectory("").ToString());
			// These figures describe the volume that holds the shared storage directory returned
			// for an empty type, not a removable card.
			di.TotalInternalStorage = intStorageInfo.TotalSpace;  
			di.AvailableInternalStorage = intStorageInfo.AvailableSpace;
			di.FreeInternalStorage = intStorageInfo.FreeSpace;

			return di;
		}

		/// <summary>
		/// Awaitable factory that repeats the RAM and internal storage steps of
		/// GetLiteDeviceInformation. It then awaits the card lookup and the write test, which both
		/// run off the calling thread, before it reads the card's capacity.
		/// </summary>
		public static async Task<DeviceInformation> GetDeviceInformation(Context context)
		{
			DeviceInformation di = new DeviceInformation();
			ActivityManager actManager = context.GetSystemService(Context.ActivityService) as ActivityManager;
			ActivityManager.MemoryInfo memInfo = new ActivityManager.MemoryInfo(); 
	
			// RAM
			actManager.GetMemoryInfo(memInfo);
			di.AvailableMainMemory = memInfo.AvailMem / 1024 / 1024;
			di.IsLowMainMemory = memInfo.LowMemory;
			di.TotalMainMemory = memInfo.TotalMem / 1024 / 1024;

			// Internal Storage
			StorageInfo intStorageInfo = di.GetStorageInformation(global::Android.OS.Environment.GetExternalStoragePublicDirectory("").ToString());
			di.TotalInternalStorage = intStorageInfo.TotalSpace;
																
			di.AvailableInternalStorage = intStorageInfo.AvailableSpace;
			di.FreeInternalStorage = intStorageInfo.FreeSpace;

			// External Storage - SD Card
			string removableStoragePath = await di.RemovableStoragePath();
			// An empty path means that no line of the mount table matched the card criteria.
			di.HasRemovableExternalStorage = !string.IsNullOrEmpty(removableStoragePath);

			if (di.HasRemovableExternalStorage)
			{
				// The write test runs before the capacity is read, so a mounted card that cannot
				// be written still reports its sizes.
				bool writeable = await di.IsWriteable(removableStoragePath);
				di.CanWriteRemovableExternalStorage = writeable;
				StorageInfo removableStorageInfo = di.GetStorageInformation(removableStoragePath);
				di.TotalRemovableExternalStorage = removableStorageInfo.TotalSpace;
				di.FreeRemovableExternalStorage = removableStorageInfo.FreeSpace;
				di.AvailableRemovableExternalStorage = removableStorageInfo.AvailableSpace;
			}
			else
			{
				// These are set explicitly so that both branches leave every removable storage
				// field assigned.
				di.CanWriteRemovableExternalStorage = false;
				di.TotalRemovableExternalStorage = 0;
				di.FreeRemovableExternalStorage = 0;
				di.AvailableRemovableExternalStorage = 0;
			}

			return di;
		}
	}

	public class StorageInfo
	{
		// File Space is in MegaBytes
		public long TotalSpace;
		public long AvailableSpace;
		public long FreeSpace;
	}
}
