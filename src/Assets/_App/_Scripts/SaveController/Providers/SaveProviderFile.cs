/*
 * Stores each save key as a file of the same name in the persistent data folder. Init sets that
 * folder, creates it and reports success at once, with no delay. ReadSave always calls onRead,
 * passing null when the file is missing, empty or unreadable. WriteSave replaces the whole file
 * and calls onWrite only when the write succeeds. Exist and Delete work on the same folder by
 * plain file name.
 */
using System;
using System.IO;
using LorvaTor;
using UnityEngine;

namespace App
{ 
    public class SaveProviderFile : SaveProvider
    {
        [ReadOnly]
        public string fileFolder = string.Empty;
         
        private string GetFilePath(string key)
        {
            // Example: key "save" maps to persistentDataPath + "/save". Before Init the folder is
            // empty and the path is relative.
            return fileFolder + key;
        }
        
        public bool Exist(string filename)
        {
            return File.Exists(fileFolder + filename);
        }
        
        public void Delete(string filename)
        {
            File.Delete(fileFolder + filename);
        }

        void Awake()
        {
        }

        override public void Init()
        {
            this.fileFolder =  Application.persistentDataPath +"/";
            
            // The directory must exist first, or File.Create in WriteSave fails for a new key.
            Directory.CreateDirectory( fileFolder );
            
            InitializationComplete();
        }

        override public void ReadSave(string key,  Action<SaveProvider, byte[]> onRead)
        {
            byte[] bytes = null;

            try
            {
                using (var stream = File.Open(GetFilePath( key ), FileMode.Open))
                {
                    if (stream.Length > 0)
                    { 
                        // An empty file leaves bytes null, the same result as a missing file.
                        bytes = new BinaryReader(stream).ReadBytes((int) stream.Length);
                    } 
                    stream.Close();
                }
            }
            catch(Exception)
            {
                // Errors are logged but not rethrown, so onRead below runs in every case.
                Debug.LogError("Can\'t read file "+ GetFilePath( key ));
            }			

            onRead( this  , bytes );
        }

        override public void WriteSave(string key, byte[] bytes, Action<SaveProvider> onWrite = null)
        {
            try 
            {
                // File.Create truncates any existing file, so each write replaces the previous
                // save.
                using (var stream = File.Create( GetFilePath( key )))
                {
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Close();
                }

                // A write that throws skips this callback, so callers get no signal when saving
                // fails.
                if(onWrite != null)
                {
                    onWrite( this );
                }
            }
            catch(Exception)
            {
                Debug.LogError("Can\'t write file "+ GetFilePath( key ));
            }	
        }
    }

}
