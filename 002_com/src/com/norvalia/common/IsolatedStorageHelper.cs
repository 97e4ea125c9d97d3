/*
 * Wraps the application's isolated storage behind static helpers for several jobs: text files
 * written and read by line, typed entries in the application settings, raw byte files in a chosen
 * encoding, whole-stream copies, SharpSerializer and DataContractSerializer object files, and
 * recursive directory clearing. SavePersistFile, the SharpSerializer writer, SaveFile and
 * SerializeObject first call _CreateDirsOnStore, so each parent directory exists before the file
 * stream opens. The text, SharpSerializer and SaveFile methods lock the shared sync_obj, so those
 * methods never run over one another. Many methods log failures through LogMgr and return null,
 * default(T) or false, while DeleteFile, SaveBytesToIsoStoreWithEncode, ReadAllLines and
 * WriteAllLines let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;
using System.Text;
using GBKEncoding;
using Polenter.Serialization;

namespace com.norvalia.common
{
    public class IsolatedStorageHelper
    {

        /// <summary>
        /// Folder that getFilename puts in front of every SharpSerializer file name, so those files
        /// are grouped under one directory.
        /// </summary>
        private static string path = "TBPersistFile";

        /// <summary>
        /// Creates each parent directory of filePath. It splits only on '\\' and skips the last
        /// segment, which is the file name. For example, "a\\b\\c.bin" creates "a" and then "a"
        /// combined with "b". A path with no backslash, including one that uses '/', creates
        /// nothing.
        /// </summary>
        private static void _CreateDirsOnStore(IsolatedStorageFile fileStorage, string filePath)
        {
            //Get a list of directories to create
            string[] dirs = filePath.Split('\\');
            string curDir = "";
            //Next create path to the file
            for (int i = 0; i < dirs.Length - 1; i++)
            {
                curDir = System.IO.Path.Combine(curDir, dirs[i]);
                if (!fileStorage.DirectoryExists(curDir))
                    fileStorage.CreateDirectory(curDir);
            }
        }
        /// <summary>
        /// Creates a single named directory if it is absent. An IsolatedStorageException is logged
        /// and swallowed, so the caller gets no sign that it failed.
        /// </summary>
        public static void CreateDirOnStore(string strDir)
        {
            try
            {
                IsolatedStorageFile fileStorage = IsolatedStorageFile.GetUserStoreForApplication();
                if (!fileStorage.DirectoryExists(strDir))
                    fileStorage.CreateDirectory(strDir);
            }
            catch (IsolatedStorageException isoEx)
            {
                LogMgr.error(isoEx.StackTrace);
            }
        }
        /// <summary>
        /// Replaces strFileName with content followed by a line break. The old file is deleted
        /// first because the stream opens with OpenOrCreate, which does not truncate: shorter
        /// content written over a longer file would leave the old tail behind. GetPersistFile
        /// returns only the first line, so content that holds line breaks does not round-trip.
        /// </summary>
        public static void SavePersistFile(string strFileName, string content)
        {
            try
            {
                // The lock is held across the delete, the directory creation and the write, so
                // GetPersistFile and the serializer methods never see a half-written file.
                lock (sync_obj)
                {
                    IsolatedStorageFile fileStorage = IsolatedStorageFile.GetUserStoreForApplication();
                    if (fileStorage.FileExists(strFileName))
                        fileStorage.DeleteFile(strFileName);
                    _CreateDirsOnStore(fileStorage, strFileName);

                    StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream(strFileName, FileMode.OpenOrCreate, fileStorage));
                    writer.WriteLine(content);
                    writer.Close();
                }
            }
            catch (IsolatedStorageException isoEx)
            {
                LogMgr.error(isoEx.StackTrace);
            }
        }
        /// <summary>
        /// Returns the first line of filePath. It returns an empty string when the file is absent
        /// and null when isolated storage throws, so callers must handle both. It runs under
        /// sync_obj, so it waits for a SavePersistFile already in progress.
        /// </summary>
        public static string GetPersistFile(string filePath = "textFiles\\newText.txt")
        {
            lock (sync_obj)
            {
                IsolatedStorageFile fileStorage = IsolatedStorageFile.GetUserStoreForApplication();
                StreamReader reader = null;

                try
                {
                    if (!fileStorage.FileExists(filePath))
                        return "";
                    //read the string values
                    reader = new StreamReader(new IsolatedStorageFileStream(filePath, FileMode.Open, fileStorage));
                    string content = reader.ReadLine();
                    reader.Close();
                    return content;
                }
                catch (IsolatedStorageException se)
                {
                    LogMgr.error(se.Message + ":" + se.StackTrace);
                    return null;
                }
            }
        }

        /// <summary>
        /// Stores value under key in the application settings. Any earlier entry is removed first,
        /// because Add on an existing key throws instead of overwriting.
        /// </summary>
        public static void SaveKeyValue<T>(string key, T value)
        {
            try
            {
                IsolatedStorageSettings settings = System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings;
                if (settings.Contains(key))
                    settings.Remove(key);
                settings.Add(key, value);
            }
            catch (IsolatedStorageException isoEx)
            {
                LogMgr.error(isoEx.StackTrace);
            }
        }


        /// <summary>
        /// Returns the stored value when key exists and holds a T. When the key is absent,
        /// TryGetValue leaves default(T), so a stored 0, null or false can't be told apart from a
        /// missing key; ContainsKey answers that.
        /// </summary>
        public static T GetKeyValue<T>(string key)
        {
            T value = default(T);
            try
            {
                IsolatedStorageSettings.ApplicationSettings.TryGetValue<T>(key, out value);
            }
            catch (IsolatedStorageException se)
            {
                LogMgr.error(se.Message + ":" + se.StackTrace);
                return default(T);
            }
            return value;
        }

        public static bool ContainsKey(string key)
        {
            return IsolatedStorageSettings.ApplicationSettings.Contains(key);
        }

        /// <summary>
        /// Selects the byte encoding for SaveBytesToIsoStoreWithEncode. GBK is encoded through the
        /// GBKEncoder library rather than System.Text.
        /// </summary>
        public enum EncodeType
        {
            UTF8,
            UNICODE,
            GBK
        }
        /// <summary>
        /// Writes content as raw encoded bytes, with no length prefix and no byte-order mark, and
        /// replaces any existing file. For "ab", UTF8 writes 2 bytes and UNICODE writes 4 (two
        /// UTF-16 little-endian code units). It does not take sync_obj.
        /// </summary>
        public static void SaveBytesToIsoStoreWithEncode(string strFileName, string content, EncodeType type = EncodeType.UTF8)
        {
            IsolatedStorageFile fileStorage = IsolatedStorageFile.GetUserStoreForApplication();
            if (fileStorage.FileExists(strFileName))
                fileStorage.DeleteFile(strFileName);

            byte[] myByteArray = null;
            switch (type)
            {
                case EncodeType.UTF8:
                    myByteArray = System.Text.Encoding.UTF8.GetBytes(content);
                    break;
                case EncodeType.UNICODE:
                    myByteArray = System.Text.Encoding.Unicode.GetBytes(content);
                    break;
                case EncodeType.GBK:
                    myByteArray = GBKEncoder.ToBytes(content);
                    break;
                default:
                    myByteArray = System.Text.Encoding.UTF8.GetBytes(content);
                    break;
            }

            // The MemoryStream and BinaryReader copy myByteArray into an equal array of the same
            // length, which is then written unchanged.
            var ms = new MemoryStream(myByteArray);
            using (BinaryReader reader = new BinaryReader(ms))
            {
                byte[] StreamToByte = reader.ReadBytes((int)ms.Length);
                using (BinaryWriter writer = new BinaryWriter(fileStorage.CreateFile(strFileName)))
                {
                    writer.Write(StreamToByte);
                    writer.Close();
                }
            }
        }
        /// <summary>
        /// Returns the whole file as bytes. It returns null when the file is missing or when an
        /// exception is logged. Bytes written by SaveBytesToIsoStoreWithEncode come back here and
        /// must be decoded with the same encoding.
        /// </summary>
        public static byte[] ReadBytesFromIsoStore(string strFileName)
        {
            IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication();
            byte[] myByteArray = null;
            BinaryReader binReader = null;
            try
            {
                if (!userStore.FileExists(strFileName))
                    return null;
                using (IsolatedStorageFileStream def = new IsolatedStorageFileStream(strFileName,
                    FileMode.Open, userStore))
                {
                    binReader = new BinaryReader(def);
                    myByteArray = binReader.ReadBytes((int)def.Length);
                }
            }
            catch (Exception ex)
            {
                LogMgr.error(ex.StackTrace);
            }
            return myByteArray;
        }

        /// <summary>
        /// Reads one string in BinaryReader form: a 7-bit encoded length, then that many UTF-8
        /// bytes, as BinaryWriter.Write(string) writes them. Only the first such string is
        /// returned. Null comes back when the file is missing or reading throws.
        /// </summary>
        public static string ReadStringFromBytesFile(string strFileName)
        {
            IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication();
            string result = null; ;
            BinaryReader binReader = null;
            try
            {
                if (!userStore.FileExists(strFileName))
                    return null;
                using (IsolatedStorageFileStream def = new IsolatedStorageFileStream(strFileName,
                    FileMode.Open, userStore))
                {
                    binReader = new BinaryReader(def);
                    def.Position = 0;
                    result = binReader.ReadString();
                }
            }
            catch (Exception ex)
            {
                LogMgr.error(ex.StackTrace);
            }
            return result;
        }


        /// <summary>
        /// Shared lock for SavePersistFile, GetPersistFile, both SharpSerializer methods,
        /// DeleteSerializeFile and SaveFile.
        /// </summary>
        private static readonly object sync_obj = new object();


        /// <summary>
        /// Maps a short name into the TBPersistFile folder: "test.bin" becomes
        /// "TBPersistFile\\test.bin". The backslash lets _CreateDirsOnStore create the folder.
        /// </summary>
        private static string getFilename(string shortFilename)
        {
            string filename = path + "\\" + shortFilename;
            return filename;
        }

        /// <summary>
        /// Writes tObject in SharpSerializer form into the TBPersistFile folder. FileMode.Create
        /// truncates, so an earlier file is fully overwritten. A null object returns false without
        /// touching storage, and any exception is logged and also returns false.
        /// </summary>
        public static bool SerializeWithSharpSerializer<T>(T tObject, string shortFilename = "test.bin")
        {
            lock (sync_obj)
            {
                if (tObject == null)
                    return false;
                string fileName = getFilename(shortFilename);
                try
                {
                    using (IsolatedStorageFile _storage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // Save file  
                        _CreateDirsOnStore(_storage, fileName);
                        using (Stream fs = new IsolatedStorageFileStream(fileName, FileMode.Create, _storage))
                        {
                            // Built with the same argument as in DeserializeWithSharpSerializer,
                            // so the read format matches the written one.
                            SharpSerializer serializer = new SharpSerializer(true);
                            serializer.Serialize(tObject, fs);
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    LogMgr.error(e.Message + ":" + e.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads back an object stored by SerializeWithSharpSerializer under the same short name.
        /// It returns default(T) when the file is missing, when deserializing throws, or when the
        /// result is not a T, because the failed cast is also caught and logged.
        /// </summary>
        public static T DeserializeWithSharpSerializer<T>(string shortFilename = "test.bin")
        {
            lock (sync_obj)
            {
                string filename = getFilename(shortFilename);
                T theObject = default(T);

                try
                {
                    using (IsolatedStorageFile _storage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        if (_storage.FileExists(filename))
                        {
                            using (Stream fs = new IsolatedStorageFileStream(filename, FileMode.OpenOrCreate, _storage))
                            {
                                SharpSerializer serializer = new SharpSerializer(true);
                                theObject = (T)serializer.Deserialize(fs);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    LogMgr.error(e.StackTrace);
                }
                return theObject;
            }
        }

        /// <summary>
        /// Deletes a SharpSerializer file by its short name. Any exception from DeleteFile is
        /// logged and turned into false.
        /// </summary>
        public static bool DeleteSerializeFile(string shortFilename)
        {
            lock (sync_obj)
            {
                string filename = getFilename(shortFilename);
                try
                {
                    DeleteFile(filename);
                }
                catch (Exception e)
                {
                    LogMgr.error(e.StackTrace);
                    return false;
                }
                return true;
            }
        }

        /// <summary>   
        /// 保存二进制数据   
        /// </summary>
        /// <param name="fileName">   
        /// 文件名称   
        /// </param>
        /// <param name="data">   
        /// 二进制数据流   
        /// </param>
        /// <returns>   
        /// 获取成功返回True,否则返回false;   
        /// </returns>
        public static bool SaveFile(string fileName, Stream data)
        {
            lock (sync_obj)
            {
                try
                {
                    using (IsolatedStorageFile _storage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        _CreateDirsOnStore(_storage, fileName);
                        // FileMode.Create truncates any existing file, so the stored file holds
                        // exactly the copied buffer.
                        using (Stream fs = new IsolatedStorageFileStream(fileName, FileMode.Create, _storage))
                        {
                            // data must be seekable and report its Length. The whole stream is
                            // read from position 0 into one buffer by a single Read call, and data
                            // is left open for the caller.
                            byte[] bytes = new byte[data.Length];
                            data.Position = 0;
                            data.Read(bytes, 0, bytes.Length);

                            fs.Position = 0;
                            fs.Write(bytes, 0, bytes.Length);
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    LogMgr.error(e.Message + ":" + e.StackTrace);
                    return false;
                }
            }
        }


        /// <summary>   
        /// 加载二进制存储数据   
        /// </summary>
        /// <param name="filename">   
        /// 文件名称   
        /// </param>
        /// <returns>   
        /// 二进制流   
        /// </returns>
        public static MemoryStream LoadFile(string filename)
        {
            try
            {
                // The bytes are written into this stream, which leaves its Position at the end, so
                // callers must set Position to 0 before reading. It returns null when the file is
                // missing or an error is logged. Unlike SaveFile, it does not take sync_obj.
                var memoryStream = new MemoryStream();
                using (IsolatedStorageFile _storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (_storage.FileExists(filename))
                    {
                        using (Stream sr = _storage.OpenFile(filename, FileMode.Open))
                        {
                            var bytes = new byte[sr.Length];
                            sr.Position = 0;
                            sr.Read(bytes, 0, bytes.Length);
                            memoryStream.Write(bytes, 0, bytes.Length);
                            return memoryStream;
                        }
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                LogMgr.error(e.Message + ":" + e.StackTrace);
                return null;
            }
        }



        /// <summary>
        /// Deletes one file by its full path with no handling, so storage exceptions reach the
        /// caller. DeleteSerializeFile wraps this call with logging.
        /// </summary>
        public static void DeleteFile(string filename)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.DeleteFile(filename);
            }
        }
        /// Deletes all the files and directories inside the directory part of the given path; that directory itself is kept.<br/>
        /// To delete a single file use <code>DeleteFile</code>.
        public static void DeleteDirectoryRecursive(string directory)
        {
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // For example, "data/cache/file.txt" clears the contents of "data/cache", and
                    // "data/cache/" clears "data"; "TBImages\" clears "TBImages" ('\' is the phone's separator).
                    string dir = System.IO.Path.GetDirectoryName(directory.Trim('/').Replace('\\', '/'));
                    // Trimming slashes at the beginning and at the end of the pattern is required
                    // to make Silverlight accept the pattern for our directories.

                    if (dir != null && storage.DirectoryExists(dir))
                    {
                        _DeleteDirectoryRecursive(storage, dir + "/*");
                    }
                }
            }
            catch (IsolatedStorageException isoEx)
            {
                LogMgr.error("DeleteDirectoryRecursive:" + isoEx.StackTrace);
            }
        }

        /// <summary>
        /// Deletes every entry matched by pattern, a directory followed by "*". Subdirectory names
        /// are collected before anything is removed. Each subdirectory is emptied by a recursive
        /// call before DeleteDirectory runs, because only an empty directory can be deleted.
        /// </summary>
        private static void _DeleteDirectoryRecursive(IsolatedStorageFile storage, string pattern)
        {
            string dir = System.IO.Path.GetDirectoryName(pattern);
            // A pattern with no directory part gives "", which gets no separator, so names resolve
            // from the store root.
            if (dir != "")
                dir += "/";

            var directories = new List<string>(storage.GetDirectoryNames(pattern));
            string[] files = storage.GetFileNames(pattern);

            foreach (string file in files)
            {
                storage.DeleteFile(dir + "/" + file);
            }
            for (int i = 0, c = directories.Count; i < c; i++)
            {
                string directory = directories[i] + "/";
                _DeleteDirectoryRecursive(storage, dir + directory + "*");
                storage.DeleteDirectory(dir + directory.TrimEnd('/'));
            }
        }



        /// <summary>
        /// Reads all lines of the given file.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static IEnumerable<string> ReadAllLines(string file)
        {

            // Returns every line of file in order, or an empty list when the file is absent.
            // Disposing the StreamReader also closes fileStream.
            var lines = new List<string>();
            using (IsolatedStorageFile isolated = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isolated.FileExists(file))
                {
                    IsolatedStorageFileStream fileStream = isolated.OpenFile(file, FileMode.Open, FileAccess.Read);
                    using (StreamReader sr = new StreamReader(fileStream))
                    {
                        while (!sr.EndOfStream)
                        {
                            lines.Add(sr.ReadLine());
                        }
                    }
                }
            }
            return lines;
        }

        /// <summary>
        /// Writes each line followed by a line break and truncates any existing file, so
        /// ReadAllLines returns the same lines. The parent directory from GetDirectoryName is
        /// created when it is missing. Storage exceptions are not caught.
        /// </summary>
        public static void WriteAllLines(IEnumerable<string> lines, string file)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // first check the directory exist, if not create it
                string directory = System.IO.Path.GetDirectoryName(file);
                if (directory != null && !store.DirectoryExists(directory)) store.CreateDirectory(directory);

                var fileStream = store.OpenFile(file, FileMode.Create, FileAccess.Write);
                using (StreamWriter sr = new StreamWriter(fileStream))
                {
                    foreach (var line in lines)
                    {
                        sr.WriteLine(line);
                    }
                }
            }

        }

        /// <summary>
        /// Saves writeObject as DataContractSerializer XML and overwrites any earlier file. The
        /// serializer is built for the declared T, not the runtime type, so T must be data-contract
        /// serializable. Any exception is logged and returns false.
        /// </summary>
        public static bool SerializeObject<T>(T writeObject, string filePath = "newText.xml")
        {
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    _CreateDirsOnStore(store, filePath);   
                    using (Stream ms = new IsolatedStorageFileStream(filePath, FileMode.Create, store))
                    {
                        var ds = new DataContractSerializer(typeof(T));
                        ds.WriteObject(ms, writeObject);
                    }
                }
            }
            catch (Exception e)
            {
                LogMgr.error(e.Message + ":" + e.StackTrace);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads an object that SerializeObject wrote for the same T. It returns default(T) when
        /// the file is missing or reading fails.
        /// </summary>
        public static T DeserializeObject<T>(string filePath = "newText.xml")
        {
            T result = default(T);
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (store.FileExists(filePath))
                    {
                        using (Stream ms = new IsolatedStorageFileStream(filePath, FileMode.OpenOrCreate, store))
                        {
                            DataContractSerializer ds = new DataContractSerializer(typeof(T));
                            result = (T)ds.ReadObject(ms);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogMgr.error(e.Message + ":" + e.StackTrace);
                return default(T);
            }
            return result;
        }
    }
}
