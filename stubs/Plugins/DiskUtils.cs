// Stand-in for the disk space plug-in (SimpleDiskUtils.DiskUtils): the phone's free storage; written from the project's calls.
using System.IO;
using System.Linq;
using UnityEngine;

namespace SimpleDiskUtils
{
    public static class DiskUtils
    {
        // Free megabytes of the drive holding persistentDataPath, or Settings.FreeStorageMB when given and smaller.
        public static int CheckAvailableSpace(bool isExternalStorage = true)
        {
            string path = Path.GetFullPath(Application.persistentDataPath);
            var drive = DriveInfo.GetDrives().Where(d => d.IsReady && path.StartsWith(d.RootDirectory.FullName))
                .OrderByDescending(d => d.RootDirectory.FullName.Length).FirstOrDefault();
            long free = drive == null ? long.MaxValue : drive.AvailableFreeSpace / (1024 * 1024);
            long? setting = Settings.FreeStorageMB;
            if (setting >= 0 && setting < free) free = setting.Value;
            return (int)System.Math.Min(free, int.MaxValue);
        }
    }
}
