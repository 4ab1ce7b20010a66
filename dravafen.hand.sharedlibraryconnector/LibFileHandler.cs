/*
 * Gives callers three callbacks that list, read and write files in per-user, per-assembly isolated
 * storage. Each takes a dynamic argument with a storeName directory and returns a Task yielding a
 * dictionary keyed "data". All three share one static store and first create storeName if it is
 * absent, so they can be called in any order. The lambdas contain no await, so their work runs
 * synchronously when called, and any exception is carried in the returned Task.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO.IsolatedStorage;
using System.IO;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;


namespace dravafen.hand.sharedlibraryconnector
{
    public class LibFileHandler {
        
        public Func<object, object> GetList { get; set; }

        public Func<object, object> ReadFile { get; set; }

        public Func<object, object> WriteFile { get; set; }

        /// <summary>
        /// Static, so every instance reads and writes the same store.
        /// </summary>
        private static IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);

        // json: '{\"storeName\":\"/some/dir/"\"}'
        public LibFileHandler()
        {
            // A Func<object, Task<object>> converts to Func<object, object> through return-type
            // covariance, so invoking the property returns a Task<object> typed as object.
            this.GetList = (Func<object, Task<object>>)(async (dynamic args) =>
            {
                try
                {
                    var list = new List<string>();
                    if (!isoStore.DirectoryExists(args.storeName))
                    {
                        isoStore.CreateDirectory(args.storeName);
                    }

                    // The pattern matches only files directly inside storeName, and the names come
                    // back without the directory prefix.
                    foreach (string name in isoStore.GetFileNames(args.storeName + "/*"))
                    {
                        list.Add(name);
                    }

                    // With no files the array holds the single name "test", so callers never
                    // receive an empty array.
                    if( list.Count == 0) { 
                        list.Add("test");
                    }

                    var result = new Dictionary<string, object>
                       {
                           {"data", list.ToArray()}
                       };
                    return result;
                }
                catch (Exception)
                {
                    throw;
                }
            });

            this.ReadFile = (Func<object, Task<object>>)(async (dynamic args) =>
            {
                try
                {
                    if (!isoStore.DirectoryExists(args.storeName))
                    {
                        isoStore.CreateDirectory(args.storeName);
                    }
                    string storeName = args.storeName;
                    string fileName = args.fileName;
                    var key = storeName + "/" + fileName;

                    var result = new Dictionary<string, object>
                       {
                       };
                    // A missing file leaves the dictionary without a "data" key, so callers must
                    // check for the key rather than for a null value.
                    if (isoStore.FileExists(key))
                    {
                        using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(key, FileMode.Open, isoStore))
                        using (StreamReader stream = new StreamReader(isoStream))
                        {
                            // The bytes stored by WriteFile are decoded as text here, as UTF-8
                            // unless a byte-order mark says otherwise.
                            string line = stream.ReadToEnd();
                            result["data"] = line;
                        }
                    }
                    return result;
                }
                catch (Exception)
                {
                    throw;
                }
            });

            this.WriteFile = (Func<object, Task<object>>)(async (dynamic args) =>
            {
                try
                {
                    if (!isoStore.DirectoryExists(args.storeName))
                    {
                        isoStore.CreateDirectory(args.storeName);
                    }
                    string storeName = args.storeName;
                    string fileName = args.fileName;
                    byte[] data = args.data;
                    var key = storeName + "/" + fileName;

                    // FileMode.Create truncates an existing file, so each write replaces the whole
                    // content.
                    using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(key, FileMode.Create, isoStore))
                    using (BinaryWriter stream = new BinaryWriter(isoStream))
                    {
                        // Write(byte[]) emits the bytes as they are, with no length prefix, so
                        // ReadFile sees exactly this content.
                        stream.Write(data);
                    }
                    var result = new Dictionary<string, object>
                       {
                       };
                    result["data"] = true;
                    return result;
                }
                catch (Exception)
                {
                    throw;
                }
            });
        }
    }
}
