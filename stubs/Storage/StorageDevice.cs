// Stand-in for XNA's storage device: a folder on this machine. The setting M2AF_STORAGE names
// it, else it is M2AF under the user's local data folder; set to an empty value, the selector
// finds no device. Each container is a sub-folder. Removing the folder removes the device.
using System;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        /// <summary>
        /// Raised once on the game thread, in GamerServicesComponent.Update, when the folder of the
        /// device selected last is removed.
        /// </summary>
        public static event EventHandler<EventArgs> DeviceChanged;

        static StorageDevice selected;

        string folder;

        StorageDevice(string folder)
        {
            this.folder = folder;
        }

        public bool IsConnected
        {
            get { return Directory.Exists(folder); }
        }

        /// <summary>
        /// Ends on the game thread, in GamerServicesComponent.Update, never inside this call.
        /// </summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return Guide.Queue(null, callback, state, line =>
            {
                string folder = Environment.GetEnvironmentVariable("M2AF_STORAGE") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "M2AF");
                return selected = folder == "" ? null : new StorageDevice(Directory.CreateDirectory(folder).FullName);
            });
        }

        internal static void Update()
        {
            if (selected == null || selected.IsConnected)
                return;
            selected = null;
            if (DeviceChanged != null)
                DeviceChanged(null, EventArgs.Empty);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((GuideResult)result).Answer;
        }

        public void DeleteContainer(string titleName)
        {
            if (Directory.Exists(Path.Combine(folder, titleName)))
                Directory.Delete(Path.Combine(folder, titleName), true);
        }

        /// <summary>
        /// Opening a folder takes no time, so the result is complete when returned.
        /// </summary>
        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            StorageContainer container = new StorageContainer(Directory.CreateDirectory(Path.Combine(folder, displayName)).FullName);
            GuideResult result = new GuideResult(false, callback, state, line => container);
            result.Complete(null);
            return result;
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((GuideResult)result).Answer;
        }
    }
}
