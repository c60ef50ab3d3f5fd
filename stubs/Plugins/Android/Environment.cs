// Stand-in for the phone's storage folders (android.os.Environment, java.io.File); written from the project's calls.
using System.IO;
using UnityEngine;

namespace java.io
{
    public class File
    {
        readonly string path;
        public File(string path) { this.path = path; }
        public string getAbsolutePath() => Path.GetFullPath(path);
    }
}

namespace android.os
{
    public class Environment
    {
        public static string DIRECTORY_MOVIES = "Movies";

        // The external storage folder is Settings.ExternalStorage, else a folder under persistentDataPath (created).
        public static java.io.File getExternalStorageDirectory()
        {
            string root = string.IsNullOrEmpty(Settings.ExternalStorage) ? Path.Combine(Application.persistentDataPath, "external_storage") : Settings.ExternalStorage;
            Directory.CreateDirectory(root);
            return new java.io.File(root);
        }

        public static java.io.File getExternalStoragePublicDirectory(string type) => new java.io.File(Path.Combine(getExternalStorageDirectory().getAbsolutePath(), type));
    }
}
