// Stand-in for XNA's storage container: a sub-folder of the device's folder. Names use '\' as
// XNA's do.
using System;
using System.IO;
using System.Linq;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageContainer : IDisposable
    {
        /// <summary>
        /// Characters that XNA refuses in a file name, besides control characters.
        /// </summary>
        static readonly char[] refusedChars = { '"', '*', ':', '<', '>', '?', '|', '/' };

        string folder;

        public event EventHandler<EventArgs> Disposing;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        string PathOf(string name)
        {
            return Path.Combine(folder, name.Replace('\\', Path.DirectorySeparatorChar));
        }

        public void CreateDirectory(string directory)
        {
            Directory.CreateDirectory(PathOf(directory));
        }

        public Stream CreateFile(string file)
        {
            if (file.Trim() == "" || file.IndexOfAny(refusedChars) >= 0 || file.Any(char.IsControl))
                throw new ArgumentException("Invalid file name: " + file, "file");
            return File.Create(PathOf(file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(PathOf(file), fileMode);
        }

        public bool DirectoryExists(string directory)
        {
            return Directory.Exists(PathOf(directory));
        }

        public bool FileExists(string file)
        {
            return File.Exists(PathOf(file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(PathOf(file));
        }

        /// <summary>
        /// The container's top-level files, by name, in alphabetical order.
        /// </summary>
        public string[] GetFileNames()
        {
            return Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        public void Dispose()
        {
            if (Disposing != null)
                Disposing(this, EventArgs.Empty);
        }
    }
}
