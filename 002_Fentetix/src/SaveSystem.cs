/*
 * Static front for saving and loading that hands the work to a MobileSaveSystem and turns its
 * callbacks into its own events and status flags. The static constructor wires the platform
 * callbacks and chooses StoragePath before any member is used. Load results reach subscribers
 * through UnityMainThreadDispatcher, while load failures are raised directly on the thread the
 * platform calls from. DestructiveGameReset deletes the local files, then notifies subscribers and
 * logs the reset.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json.Linq;

public static class SaveSystem
{
    //Event for when a load succeeds and save data is available
    public static event Action<string, bool> OnLoadSuccess;
    //Event for when load is complete
    public static event Action OnLoadCompleted;
    //Event for when after load is complete and any customization occurs.
    public static event Action OnAfterLoadCompleted;
    //Event for when we have to wipe saves due to issues with the cloud save.
    public static event Action OnDestructiveGameReset;
    //Event for when a load has failed
    public static event Action<SaveStatus, string> OnLoadFailure;

    //Will be true while save is loading (not neccesarily while blocking)
    public static bool isLoading;
    //True if the save is able to load cleanly (could also be first start of the game)
    public static bool loadSucceeded;
    //true if load failed due to no valid saves
    public static bool IsFreshLaunch;

    private static PlatformSaveSystem _platform;
    public static DateTime lastSaveTime;
    public static string StoragePath { get; private set; }

    /// <summary>
    /// Enumeration status of a save operation.
    /// </summary>
    public enum SaveStatus { Success, HashFailure, TimeTraveler, ParseError, NoValidSaves };

    /// <summary>
    /// Initializes the save system.
    /// </summary>
    static SaveSystem()
    {
        Init();
    }

    private static void Init()
    {
        // MobileSaveSystem is used on every platform; the platforms differ only in whether the
        // Android JNI calls in InitPath succeed.
        _platform = new MobileSaveSystem();
        _platform.OnSaveComplete += OnSaveComplete;
        _platform.OnLoadComplete += OnLoadComplete;
        _platform.OnLoadFailure += OnPlatformLoadFailure;
        InitPath();
    }

    public static void Save(string dataToSave, bool isClosing = false)
    {
        // StoragePath is set once by InitPath, and isClosing is passed through unchanged.
        _platform.Save(StoragePath, isClosing, dataToSave);
    }

    /// <summary>
    /// Loads the last save.
    /// </summary>
    public static void Load()
    {
        _platform.Load();
    }

    /// <summary>
    /// Does nothing at all when cloud save is disabled in FentetixCoreData: no load and no load
    /// events are raised.
    /// </summary>
    public static void LoadFromCloudString(string jsonData, bool checkHash = true, bool loadLocalOnFailure = true)
    {
        if (!FentetixCoreData.Instance.EnableCloudSave)
        {
            return;
        }

        _platform.LoadFromCloudString(jsonData, checkHash, loadLocalOnFailure);
    }

    private static void OnSaveComplete(bool success)
    {
        //don't do anything
    }

    private static void OnLoadComplete(string jsonData, SaveStatus status, bool checkHash)
    {
        // Cleared on every completion and set again only for NoValidSaves, so it reflects the
        // latest load.
        IsFreshLaunch = false;
        if (status == SaveStatus.Success)
        {
            // isLoading and loadSucceeded change only on Success; for NoValidSaves or any other
            // status both keep their earlier values.
            isLoading = false;
            loadSucceeded = true;
        }
        else if (status == SaveStatus.NoValidSaves)
        {
            IsFreshLaunch = true;
        }

        if (status == SaveStatus.Success || status == SaveStatus.NoValidSaves)
        {
            // OnLoadSuccess fires only with non-empty data for Success or NoValidSaves. A fresh
            // launch with no data skips it but still gets OnLoadCompleted.
            if (!string.IsNullOrEmpty(jsonData) && OnLoadSuccess != null)
            {
                UnityMainThreadDispatcher.Instance().Enqueue(() => { OnLoadSuccess(jsonData, checkHash); });
            }
        }

        // OnAfterLoadCompleted runs inside the same queued action, right after OnLoadCompleted, so
        // it never fires unless OnLoadCompleted has a subscriber.
        if (OnLoadCompleted != null)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                OnLoadCompleted();
                if (OnAfterLoadCompleted != null)
                {
                    OnAfterLoadCompleted();
                }
            });
        }
    }

    private static void OnPlatformLoadFailure(SaveStatus status, string error)
    {
        // Only hash and time-travel failures are logged to analytics; ParseError and NoValidSaves
        // go straight to the event.
        switch (status)
        {
            case SaveStatus.HashFailure:
                Analytics.LogEvent(AnalyticsEvent.HashFailure, "EncryptPrefs");
                break;
            case SaveStatus.TimeTraveler:
                Analytics.LogEvent(AnalyticsEvent.TimeTraveler, "EncryptPrefs");
                break;
        }
        if (OnLoadFailure != null)
        {
            // Raised directly rather than through the main-thread dispatcher, so handlers run on
            // whichever thread the platform reports from.
            OnLoadFailure(status, error);
        }
    }

    //Fallback loading procedure to find saves in the variour file locations, and to find the most recent save between possible two storage locations
    private static void InitPath()
    {
        string androidExternalSavePath = string.Empty;
        string androidInternalSavePath = string.Empty;
        List<string> possilbeStoragePaths = new List<string>();
        // persistentDataPath is always the first candidate, so the list holds at least one path.
        possilbeStoragePaths.Add(Application.persistentDataPath);
        // The JNI calls find the Android app's internal files folder and its external files
        // folder. If any step throws, the catch keeps only the paths already added.
        try
        {
            IntPtr ContextWrapper = AndroidJNI.FindClass("android/content/ContextWrapper");
            IntPtr getFilesDir = AndroidJNIHelper.GetMethodID(ContextWrapper, "getFilesDir", "()Ljava/io/File;");
            IntPtr getExternalFilesDirs = AndroidJNIHelper.GetMethodID(ContextWrapper, "getExternalFilesDir", "(Ljava/lang/String;)Ljava/io/File;");
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // A single null argument asks getExternalFilesDir for the top-level external
                    // files folder instead of a typed subfolder.
                    var javaStringParam = AndroidJNIHelper.CreateJNIArgArray(new object[] { null });
                    IntPtr fileInt = AndroidJNI.CallObjectMethod(obj_Activity.GetRawObject(), getFilesDir, new jvalue[0]);
                    IntPtr externalSaveFile = AndroidJNI.CallObjectMethod(obj_Activity.GetRawObject(), getExternalFilesDirs, javaStringParam);
                    IntPtr cIntPtr = AndroidJNI.FindClass("java/io/File");
                    IntPtr getAbsolutePath = AndroidJNIHelper.GetMethodID(cIntPtr, "getAbsolutePath", "()Ljava/lang/String;");

                    StoragePath = AndroidJNI.CallStringMethod(fileInt, getAbsolutePath, new jvalue[0]);
                    androidExternalSavePath = AndroidJNI.CallStringMethod(externalSaveFile, getAbsolutePath, new jvalue[0]);

                    androidInternalSavePath = AndroidJNI.CallStringMethod(fileInt, getAbsolutePath, new jvalue[0]);

                    // An empty external path is skipped, and so is any path already listed, so the
                    // same folder is never scanned twice.
                    if (!string.IsNullOrEmpty(androidExternalSavePath) && !possilbeStoragePaths.Contains(androidExternalSavePath))
                    {
                        possilbeStoragePaths.Add(androidExternalSavePath);
                    }
                    if (!possilbeStoragePaths.Contains(androidInternalSavePath))
                    {
                        possilbeStoragePaths.Add(androidInternalSavePath);
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        try
        {
            Dictionary<string, KeyValuePair<string, double>> PathDateTime = new Dictionary<string, KeyValuePair<string, double>>();
            // With one candidate there is nothing to compare, so no files are read or deleted.
            if (possilbeStoragePaths.Count == 1)
            {
                StoragePath = possilbeStoragePaths[0];
                return;
            }
            else if (possilbeStoragePaths.Count == 0)
            {
                StoragePath = Application.persistentDataPath;
                return;
            }
            else if (possilbeStoragePaths.Count == 2)
            {
                // With two folders, if only one holds "fentetix*" save files, that folder wins without
                // reading any file.
                DirectoryInfo storageDirInfo = new DirectoryInfo(possilbeStoragePaths[0]);
                DirectoryInfo secondStorageDirInfo = new DirectoryInfo(possilbeStoragePaths[1]);
                FileInfo[] firstFolderSaves = storageDirInfo.GetFiles("fentetix*");
                FileInfo[] secondFolderSaves = secondStorageDirInfo.GetFiles("fentetix*");

                // Example: with candidates A and B where only A holds fentetix files, A is picked.
                // If both or neither hold any, the general scan below decides.
                if (secondFolderSaves.Length == 0 && firstFolderSaves.Length > 0)
                {
                    StoragePath = possilbeStoragePaths[0];
                    return;
                }
                else if (firstFolderSaves.Length == 0 && secondFolderSaves.Length > 0)
                {
                    StoragePath = possilbeStoragePaths[1];
                    return;
                }
            }

            // For each folder, the save files are sorted newest write time first and loaded in
            // turn until one parses. That file's SavePriority stands for the folder, and folders
            // with no loadable file are left out.
            for (int i = 0; i < possilbeStoragePaths.Count; ++i)
            {
                DirectoryInfo storageDirInfo = new DirectoryInfo(possilbeStoragePaths[i]);
                FileInfo[] fileInfo = storageDirInfo.GetFiles("fentetix*");
                if (fileInfo.Length == 0)
                {
                    continue;
                }

                Array.Sort(fileInfo, delegate (FileInfo f1, FileInfo f2) { return f2.LastWriteTimeUtc.CompareTo(f1.LastWriteTimeUtc); });
                for (int j = 0; j < fileInfo.Length; ++j)
                {
                    FentetixCoreEncryptPrefs fileLoaded = FentetixCoreEncryptPrefs.LoadSingleFileFromDisk(fileInfo[j].FullName);
                    if (fileLoaded != null)
                    {
                        PathDateTime.Add(possilbeStoragePaths[i], new KeyValuePair<string, double>(fileInfo[j].FullName, fileLoaded.SavePriority));
                        break;
                    }
                }
            }
            // If no save can be read anywhere, StoragePath falls back to persistentDataPath
            // without deleting anything.
            if (PathDateTime.Count == 0)
            {
                StoragePath = Application.persistentDataPath;
                return;
            }

            List<string> keys = PathDateTime.Keys.ToList();
            KeyValuePair<string, double> newestSaveFile = new KeyValuePair<string, double>(keys[0], PathDateTime[keys[0]].Value);
            // Picks the folder whose file has the highest SavePriority, and on equal priorities
            // the folder already held is kept. Example: A at 12 and B at 15 selects B.
            for (int i = 1; i < keys.Count; ++i)
            {
                if (PathDateTime[keys[i]].Value > newestSaveFile.Value)
                {
                    newestSaveFile = new KeyValuePair<string, double>(keys[i], PathDateTime[keys[i]].Value);
                }
            }

            StoragePath = newestSaveFile.Key;
            // Every fentetix file in the other candidate folders is then deleted, so saves remain
            // in the chosen folder only. A folder left out because its files could not be read is
            // cleared too.
            for (int i = 0; i < possilbeStoragePaths.Count; ++i)
            {
                if (StoragePath != possilbeStoragePaths[i])
                {
                    DirectoryInfo dInfo = new DirectoryInfo(possilbeStoragePaths[i]);
                    FileInfo[] fileInfo = dInfo.GetFiles("fentetix*");
                    for (int k = 0; k < fileInfo.Length; ++k)
                    {
                        File.Delete(fileInfo[k].FullName);
                    }
                }
            }
        }
        catch (Exception)
        {
            // Any I/O failure, such as a missing folder or a failed delete, ends up here and
            // replaces the choice with persistentDataPath, even if some files were already
            // deleted.
            StoragePath = Application.persistentDataPath;
        }
    }

    public static void DeleteLocalSaveFiles()
    {
        _platform.DeleteLocalFiles();
    }

    public static void DestructiveGameReset()
    {
        // Subscribers are notified after the local files are deleted, and the analytics event is
        // logged last whether or not anyone subscribed.
        DeleteLocalSaveFiles();
        if (OnDestructiveGameReset != null)
        {
            OnDestructiveGameReset();
        }
        Analytics.LogEvent(AnalyticsEvent.ResetGame);
    }
}
