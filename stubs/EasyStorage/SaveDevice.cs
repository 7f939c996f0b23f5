// Replacement for the EasyStorage library (Xbox storage device selection and save files): SharedSaveDevice
// keeps real files in one folder, AVATARFORTRESS_SAVE_DIR or, by default, AvatarForTress under the user's
// local data folder. There is no device to choose, so PromptForDevice makes the folder ready without any UI.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public delegate void FileAction(Stream stream);

    public enum Language { English, French, German, Italian, Japanese, Spanish }

    public enum SaveDeviceEventResponse { Nothing, Prompt, Force }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public static class EasyStorageSettings
    {
        /// <summary>Only the prompts' language would change, and this replacement shows none.</summary>
        public static void SetSupportedLanguages(params Language[] languages) { }
    }

    public interface IAsyncSaveDevice
    {
        bool IsReady { get; }
        void Save(string containerName, string fileName, FileAction saveAction);
        void Load(string containerName, string fileName, FileAction loadAction);
        bool FileExists(string containerName, string fileName);
    }

    public class SharedSaveDevice : GameComponent, IAsyncSaveDevice
    {
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

        string folder;

        public SharedSaveDevice() : base(null) { }

        public bool IsReady { get { return folder != null; } }

        public void PromptForDevice()
        {
            folder = Environment.GetEnvironmentVariable("AVATARFORTRESS_SAVE_DIR") ??
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AvatarForTress");
        }

        string PathOf(string containerName, string fileName)
        {
            return Path.Combine(folder, containerName, fileName);
        }

        public void Save(string containerName, string fileName, FileAction saveAction)
        {
            string path = PathOf(containerName, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
                saveAction(stream);
        }

        public void Load(string containerName, string fileName, FileAction loadAction)
        {
            using (FileStream stream = File.OpenRead(PathOf(containerName, fileName)))
                loadAction(stream);
        }

        public bool FileExists(string containerName, string fileName)
        {
            return File.Exists(PathOf(containerName, fileName));
        }
    }
}
