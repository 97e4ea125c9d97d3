// Stand-in for the Windows Phone runtime, not the real thing: the app's isolated file store, kept in
// the "files" folder of the app's storage folder (IsolatedStorageSettings.StorageFolder). Paths are
// the phone's: relative to the store, '\' or '/' between folders. Directory.Build.targets keeps
// .NET's own System.IO.IsolatedStorage out of the compile, so the code's names bind here.
using System;
using System.IO;
using System.Linq;

namespace System.IO.IsolatedStorage
{
    public class IsolatedStorageException : Exception
    {
        public IsolatedStorageException(string message) : base(message) { }
        public IsolatedStorageException(string message, Exception inner) : base(message, inner) { }
    }

    public sealed class IsolatedStorageFile : IDisposable
    {
        private readonly string root;

        private IsolatedStorageFile(string root)
        {
            this.root = root;
            Directory.CreateDirectory(root);
        }

        public static IsolatedStorageFile GetUserStoreForApplication()
        {
            return new IsolatedStorageFile(Path.Combine(IsolatedStorageSettings.StorageFolder, "files"));
        }

        internal string Resolve(string path)
        {
            string relative = (path ?? "").Replace('\\', '/').TrimStart('/');
            return Path.Combine(root, relative);
        }

        public bool FileExists(string path) { return File.Exists(Resolve(path)); }

        public bool DirectoryExists(string path) { return Directory.Exists(Resolve(path)); }

        public void CreateDirectory(string dir) { Directory.CreateDirectory(Resolve(dir)); }

        public void DeleteFile(string file)
        {
            try { File.Delete(Resolve(file)); }
            catch (IOException e) { throw new IsolatedStorageException("Unable to delete file.", e); }
        }

        public void DeleteDirectory(string dir)
        {
            try { Directory.Delete(Resolve(dir), false); }
            catch (IOException e) { throw new IsolatedStorageException("Unable to delete directory.", e); }
        }

        public string[] GetFileNames(string searchPattern) { return Names(searchPattern, false); }

        public string[] GetDirectoryNames(string searchPattern) { return Names(searchPattern, true); }

        private string[] Names(string searchPattern, bool directories)
        {
            string full = Resolve(searchPattern);
            string dir = Path.GetDirectoryName(full);
            string pattern = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return new string[0];
            if (pattern.Length == 0) pattern = "*";
            string[] found = directories ? Directory.GetDirectories(dir, pattern) : Directory.GetFiles(dir, pattern);
            return found.Select(Path.GetFileName).ToArray();
        }

        public IsolatedStorageFileStream OpenFile(string path, FileMode mode) { return new IsolatedStorageFileStream(path, mode, this); }

        public IsolatedStorageFileStream OpenFile(string path, FileMode mode, FileAccess access) { return new IsolatedStorageFileStream(path, mode, access, this); }

        public IsolatedStorageFileStream OpenFile(string path, FileMode mode, FileAccess access, FileShare share) { return new IsolatedStorageFileStream(path, mode, access, share, this); }

        public IsolatedStorageFileStream CreateFile(string path) { return new IsolatedStorageFileStream(path, FileMode.Create, this); }

        /// <summary>
        /// Dispose does nothing in this stub, so the store stays usable afterwards, unlike the
        /// phone's IsolatedStorageFile, whose methods throw ObjectDisposedException once it has
        /// been disposed.
        /// </summary>
        public void Dispose() { }
    }

    public class IsolatedStorageFileStream : FileStream
    {
        public IsolatedStorageFileStream(string path, FileMode mode, IsolatedStorageFile isf)
            : this(path, mode, mode == FileMode.Append ? FileAccess.Write : FileAccess.ReadWrite, isf) { }

        public IsolatedStorageFileStream(string path, FileMode mode, FileAccess access, IsolatedStorageFile isf)
            : this(path, mode, access, FileShare.Read, isf) { }

        public IsolatedStorageFileStream(string path, FileMode mode, FileAccess access, FileShare share, IsolatedStorageFile isf)
            : base(Open(isf, path, mode), mode, access, share) { }

        private static string Open(IsolatedStorageFile isf, string path, FileMode mode)
        {
            string full = isf.Resolve(path);
            if (mode == FileMode.Open && !File.Exists(full))
                throw new IsolatedStorageException("Could not find file " + path);
            return full;
        }
    }
}
