/*
 * Holds, as static state, the signed-in gamer, a snapshot of their friends' gamertags, and the
 * saved ban list, highlight setting and friend groups. Initialize caches the friends and marks
 * loading as started. Load must then be called again and again: it steps through choosing a
 * storage device and possibly a warning box, and returns early while the Guide is visible, until
 * it reads the save and clears IsLoading. Saved data reaches the rest of the program only through
 * subscribed IStorageClient observers: on load they receive a filled SaveState, and on save they
 * fill an empty one that a thread-pool worker then writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using System.Threading;
using Microsoft.Xna.Framework.Storage;
using System.IO;

namespace M2AF
{

    class GameHelper
    {

        public static SignedInGamer User
        {
            get { return user; }
            set { user = value; }
        }
        /// <summary>
        /// Returns a List of all your friends
        /// </summary>
        public static List<string> AllFriends { get { return allFriends; } }

        private static List<string> allFriends = new List<string>();

        /// <summary>
        /// Turns gamertags into live Gamer objects. Each name found in the cached friend snapshot
        /// is looked up in User.GetFriends(), and the first match is kept. Names not in the
        /// snapshot are dropped, the output keeps the input order, and a repeated name is added
        /// again. Needs User to be set.
        /// </summary>
        public static List<Gamer> ToGamers(List<string> gamertags)
        {
            List<Gamer> gamers = new List<Gamer>();
            foreach (string gamer in gamertags)
            {
                if (allFriends.Contains(gamer))
                {
                    foreach (FriendGamer friend in User.GetFriends())
                    {
                        if (friend.Gamertag == gamer)
                        {
                            gamers.Add(friend);
                            break;
                        }
                    }
                }
            }
            return gamers;
        }

        /* ------------------------------------------------- */

        /// <summary>
        /// A list of people banned from your friendslist.
        /// </summary>
        public static BanList Banlist { get { return banList; } set { banList = value; } }

        /* ------------------------------------------------- */

        public static HilightCheckbox HilightCheckbox { get { return hilightCheckbox; } set { hilightCheckbox = value; } }

        /* ------------------------------------------------- */

        private static void NotifyAllLoad(SaveState saveState)
        {
            // Observers are called in the order they subscribed.
            for (int i = 0; i < observers.Count; i++)
            {
                observers[i].Load(saveState);
            }
        }

        private static void NotifyAllSave(SaveState saveState)
        {
            for (int i = 0; i < observers.Count; i++)
            {
                observers[i].Save(saveState);
            }
        }

        /// <summary>
        /// There is no duplicate check, so an observer subscribed twice receives every Load and
        /// every Save twice.
        /// </summary>
        public static void Subscribe(IStorageClient observer)
        {
            observers.Add(observer);
        }

        public static void Desubscribe(IStorageClient observer)
        {
            // Removes one occurrence of the observer; an observer that isn't in the list is
            // ignored.
            observers.Remove(observer);
        }

        static List<IStorageClient> observers = new List<IStorageClient>();

        /* ------------------------------------------------- */
        //SAVELOAD
        public static void RequestSave()
        {
            // The save is skipped in trial mode, when there is no storage device, or while an
            // earlier save is still writing. In that last case the request is dropped, not queued.
            if (Guide.IsTrialMode || isSaving || storageDevice == null)
                return;
            isSaving = true;
            SaveState saveState = new SaveState();
            // Observers fill the SaveState here, on the calling thread, so only the file writing
            // runs on the pool thread.
            NotifyAllSave(saveState);
            ThreadPool.QueueUserWorkItem(SaveThreadPoolCallback, saveState);
        }

        public static StorageDevice StorageDevice { get { return storageDevice; } set { storageDevice = value; } }
        /// <summary>
        /// Becomes true once the selector has returned, even when it returned no device;
        /// storageDevice is then null.
        /// </summary>
        static bool storageDeviceSelected = false;
        static bool selectingStorageDevice = false;
        /// <summary>
        /// Set when the player picks Continue on the no-device warning, so that Load stops showing
        /// it.
        /// </summary>
        static bool noStorageDeviceConfirmed = false;

        static bool isLoading = false;
        static bool isSaving = false;

        private const string defaultContainerName = "M2AF - Groups";

        static SignedInGamer user;
        static BanList banList;
        static HilightCheckbox hilightCheckbox;

        static StorageDevice storageDevice;
        /// <summary>
        /// Shared by the load and save paths. Each path disposes the container and sets this field
        /// back to null when done, including on failure.
        /// </summary>
        static StorageContainer defaultContainer;

        private static void SaveThreadPoolCallback(object threadState)
        {
            try
            {
                SaveState saveState = (SaveState)threadState;
                // The whole container is deleted first, so groups that were removed or renamed
                // leave no old files behind. Every save is a full rewrite, not an update.
                storageDevice.DeleteContainer(defaultContainerName);
                IAsyncResult result = storageDevice.BeginOpenContainer(defaultContainerName, null, null);
                defaultContainer = storageDevice.EndOpenContainer(result);

                // File layout: Banlist\list holds one gamertag per line, and
                // Settings\hilightSelectedComponent holds a single 1 or 0. Each group is a file in
                // the container root, named by its GroupName, with one member per line;
                // LoadSavefile reads the groups back by listing the root files.
                defaultContainer.CreateDirectory("Banlist");
                StreamWriter file = new StreamWriter(defaultContainer.CreateFile("Banlist\\list"));
                foreach (string banned in saveState.Banlist)
                {
                    file.WriteLine(banned);
                }
                file.Close();

                defaultContainer.CreateDirectory("Settings");
                file = new StreamWriter(defaultContainer.CreateFile("Settings\\hilightSelectedComponent"));
                file.WriteLine(saveState.HilightSelectedComponent ? "1" : "0");
                file.Close();

                foreach (Group group in saveState.Groups)
                {
                    try
                    {
                        // CreateFile throws ArgumentException for a group name that can't be used
                        // as a file name. The catch below then writes the members under a fixed
                        // name and also renames the Group object itself.
                        file = new StreamWriter(defaultContainer.CreateFile(group.GroupName));
                        foreach (string player in group.Members)
                        {
                            file.WriteLine(player);
                        }
                        file.Close();
                    }
                    catch (ArgumentException)
                    {
                        group.GroupName = "Invalid Groupname";
                        file = new StreamWriter(defaultContainer.CreateFile(group.GroupName));
                        foreach (string player in group.Members)
                        {
                            file.WriteLine(player);
                        }
                        file.Close();
                    }
                }
                defaultContainer.Dispose();
                defaultContainer = null;
                isSaving = false;
            }
            catch (Exception)
            {
                // Any other failure ends the save without a report. The container is released and
                // isSaving is cleared, so later RequestSave calls are not blocked.
                if (defaultContainer != null)
                {
                    defaultContainer.Dispose();
                    defaultContainer = null;
                }
                isSaving = false;
            }
        }

        /// <summary>
        /// Set during loading when a stored name is dropped because that person is no longer a
        /// friend. Load then requests a save, so the file matches what was loaded.
        /// </summary>
        private static bool saveAfterInit = false;

        private static void LoadSavefile()
        {
            try
            {
                IAsyncResult result = storageDevice.BeginOpenContainer(defaultContainerName, null, null);
                defaultContainer = storageDevice.EndOpenContainer(result);
                SaveState saveState = new SaveState();

                StreamReader file;
                // A missing Banlist directory is treated as a first run. An empty list file is
                // created, and saveState.Banlist keeps whatever value SaveState gives it.
                if (!defaultContainer.DirectoryExists("Banlist"))
                {
                    defaultContainer.CreateDirectory("Banlist");
                    defaultContainer.CreateFile("Banlist\\list").Dispose();
                }
                else
                {
                    file = new StreamReader(defaultContainer.OpenFile("Banlist\\list", FileMode.Open));
                    List<string> banned = new List<string>();
                    while (!file.EndOfStream)
                    {
                        string s = file.ReadLine();
                        // Only names still in the friend snapshot are kept. For example, a list of
                        // three names where one person has left the friends list loads two names
                        // and marks the save for rewriting.
                        if (allFriends.Contains(s))
                            banned.Add(s);
                        else
                            saveAfterInit = true;
                    }
                    file.Close();
                    saveState.Banlist = banned;
                }

                // When the settings are missing, the file is written with 1, but saveState keeps
                // its own default for this load. An empty settings file also leaves that default
                // in place.
                if (!defaultContainer.DirectoryExists("Settings"))
                {
                    defaultContainer.CreateDirectory("Settings");
                    StreamWriter file2 = new StreamWriter(defaultContainer.OpenFile("Settings\\hilightSelectedComponent", FileMode.Create));
                    file2.WriteLine("1");
                    file2.Close();
                }
                else
                {
                    StreamReader file2 = new StreamReader(defaultContainer.OpenFile("Settings\\hilightSelectedComponent", FileMode.OpenOrCreate));
                    if (!file2.EndOfStream)
                        saveState.HilightSelectedComponent = file2.ReadLine().Equals("1");
                    file2.Close();
                }

                // When a fixed gamertag is among the friends, a group holding only that gamertag
                // is built here. Any existing file with that group name is deleted first, so the
                // file loop below does not load the group a second time.
                if (allFriends.Contains("Example Gamer"))
                {
                    if (defaultContainer.FileExists("Best Friend and Creator Ever!"))
                        defaultContainer.DeleteFile("Best Friend and Creator Ever!");
                    Group group = new Group("Best Friend and Creator Ever!");
                    group.Add("Example Gamer");
                    saveState.AddGroup(group);
                }
                // Every root file becomes a group named after the file. The ban list and the
                // settings file live in subdirectories, so they are not listed here.
                foreach (string filename in defaultContainer.GetFileNames())
                {
                    Group group = new Group(filename);
                    // Closed by using as well, so that a read error leaves no file open in the
                    // container that the catch below deletes.
                    using (file = new StreamReader(defaultContainer.OpenFile(filename, FileMode.Open)))
                    {
                        while (!file.EndOfStream)
                        {
                            string s = file.ReadLine();
                            if (allFriends.Contains(s))
                                group.Add(s);
                            else
                            {
                                saveAfterInit = true;
                                // The Guide refuses a second dialog while one is visible, so only
                                // the first dropped member gets a message box, which is ended in
                                // PlayerRemovedCallback; the others are dropped without one.
                                if (!Guide.IsVisible)
                                    result = Guide.BeginShowMessageBox(User.PlayerIndex, "Friend Error", s + " is no longer on your Friend List, and therefore you're not able to keep him/her in any list.", new List<string>() { "OK" }, 0, MessageBoxIcon.Error, PlayerRemovedCallback, null);
                            }
                        }
                        file.Close();
                    }
                    saveState.AddGroup(group);
                }

                defaultContainer.Dispose();
                defaultContainer = null;

                // Observers receive the loaded data only after the container is closed. Load then
                // triggers the rewrite if saveAfterInit was set.
                NotifyAllLoad(saveState);
            }
            catch (Exception)
            {
                // An exception while the container is open is taken to mean a damaged save. The
                // Disposing handler deletes the container as soon as its disposal starts.
                if (defaultContainer != null)
                {
                    // We seem to have a damaged save, delete it
                    defaultContainer.Disposing += delegate
                    {
                        storageDevice.DeleteContainer(defaultContainerName);
                    };
                    defaultContainer.Dispose();
                    defaultContainer = null;
                }
                // Create a new savefile
                SaveThreadPoolCallback(new SaveState());
                // The empty save above runs on this thread rather than the pool. Observers then
                // receive an empty SaveState, so after a failed load the program carries on with
                // default data.
                NotifyAllLoad(new SaveState());
            }
        }

        /// <summary>
        /// Must run before Load or ToGamers. It sets User and replaces the friend snapshot, which
        /// then stays fixed until the next Initialize. Clearing first keeps a previous gamer's
        /// friends out.
        /// </summary>
        public static void Initialize(SignedInGamer gamer)
        {
            User = gamer;
            allFriends.Clear();
            foreach (Gamer friend in User.GetFriends())
            {
                allFriends.Add(friend.Gamertag);
            }
            isLoading = true;
        }

        public static void Load()
        {
            // On the first call this opens the storage selector, unless the Guide is busy.
            // StorageDeviceSelected finishes the selection asynchronously, and the next call moves
            // on.
            if (!storageDeviceSelected && !selectingStorageDevice)
            {
                if (Guide.IsVisible)
                    return;
                StorageDevice.BeginShowSelector(User.PlayerIndex, StorageDeviceSelected, null);
                selectingStorageDevice = true;
            }
            else if (!selectingStorageDevice)
            {
                // The selector returned no device and the player has not yet agreed to continue
                // without saving. MessageBoxCallback records the player's answer.
                if (storageDeviceSelected && storageDevice == null && !noStorageDeviceConfirmed)
                {
                    if (Guide.IsVisible)
                        return;
                    Guide.BeginShowMessageBox(User.PlayerIndex, "Storage Device", "No Storage Device has been selected. If you continue, you will not be able to save your changes.", new List<string>() { "Continue", "Select Device" }, 0, MessageBoxIcon.Warning, MessageBoxCallback, null);
                }
                else
                {
                    // In trial mode or with no device, observers receive an empty SaveState, and
                    // nothing is read or saved later.
                    if (Guide.IsTrialMode || storageDevice == null)
                        NotifyAllLoad(new SaveState());
                    else
                        LoadSavefile();
                    isLoading = false;
                    // Cleared so that a later load cycle asks again if no device is chosen.
                    noStorageDeviceConfirmed = false;
                    if (saveAfterInit)
                    {
                        saveAfterInit = false;
                        RequestSave();
                    }
                }
            }
        }

        public static bool IsInitialized { get { return user != null; } }
        public static bool IsLoading { get { return isLoading; } }
        public static bool IsSaving { get { return isSaving; } }

        public static void StorageDeviceSelected(IAsyncResult result)
        {
            // storageDevice is null when no device came back; Load then shows the warning box.
            storageDevice = StorageDevice.EndShowSelector(result);
            selectingStorageDevice = false;
            storageDeviceSelected = true;
        }

        public static void MessageBoxCallback(IAsyncResult result)
        {
            int? chosen = Guide.EndShowMessageBox(result);
            // Button 0 is Continue, which means going on without a device. Any other answer,
            // including a dismissed box, clears both flags so that the next Load shows the
            // selector again.
            if (chosen == 0)
            {
                storageDeviceSelected = true;
                noStorageDeviceConfirmed = true;
            }
            else
            {
                storageDeviceSelected = false;
                selectingStorageDevice = false;
            }
        }

        /// <summary>
        /// Makes the next Load start over at the selector. The friend snapshot, isLoading and
        /// noStorageDeviceConfirmed are left as they are.
        /// </summary>
        public static void Reset()
        {
            User = null;
            storageDevice = null;
            storageDeviceSelected = false;
            selectingStorageDevice = false;
        }
        /// <summary>
        /// Only ends the dropped-friend message box; the answer is not used.
        /// </summary>
        private static void PlayerRemovedCallback(IAsyncResult result)
        {
            Guide.EndShowMessageBox(result);
        }
    }
}
