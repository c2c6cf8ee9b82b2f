using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Fentetix;
using UnityEngine;

#pragma warning disable 0219
//main class for system saving / loading
public class MobileSaveSystem : PlatformSaveSystem
{
    private const int SAVE_PURGE_THRESHOLD = 10;
    private const int SAVE_PURGE_KEEP_COUNT = 5;
    
    public MobileSaveSystem()
    {
       
    }

    public override void Save(string path, bool isClosing = false, string jsonSaveData = "")
    {
        if (SaveSystem.loadSucceeded == false) { return; }
        
        if (!SaveSystem.isLoading)
        {
            SaveSystem.lastSaveTime = FentetixTime.UnbiasedUtcNow();
            new Thread(() =>
            {
                SaveLocal(jsonSaveData, path);
            }).Start();

            
            if (!isClosing)
            {
                new Thread(() =>
                {
                    purgeOldSaves();
                }).Start();
            }
        }
    }

    #region Save Local
    protected override void SaveLocal(string jsonSaveData, string path)
    {
        #pragma warning disable 0219

        bool isSaved = false;
        try
        {
            //time portion of save data
            var overrideTime = DateTime.UtcNow.ToFileTimeUtc().ToString();
            var fileName = "fentetix" + overrideTime + ".json";
            var finalPath = Path.Combine(path, fileName);

            File.WriteAllText(finalPath, jsonSaveData);
            
            #pragma warning restore 0219
            isSaved = true;
        }
        catch (Exception ex)
        {
            #if UNITY_EDITOR
            Debug.Log("Exception in SaveLocal");
            #endif
        }

        RaiseSaveComplete(isSaved);
    }
    
    private static void purgeOldSaves()
    {
        if (SaveSystem.loadSucceeded == false) { return; }
            
        var filesDirectory = new DirectoryInfo(SaveSystem.StoragePath);
        var files = filesDirectory.GetFiles("fentetix*");

        var filesToDelete = new List<string>();
        
        if( files.Length >= SAVE_PURGE_THRESHOLD)
        {
            Array.Sort<FileInfo>(files, (f1, f2) => f2.LastWriteTimeUtc.CompareTo(f1.LastWriteTimeUtc));
            
            for (int i = SAVE_PURGE_KEEP_COUNT; i < files.Length; i++)
            {
                filesToDelete.Add(files[i].FullName);
            }
            
            if (filesToDelete.Count > 0)
            {
                new Thread(() =>
                {
                    backgroundDelete(filesToDelete);
                }).Start();
            }
        }
    }

    private static void backgroundDelete(List<string> files)
    {
        foreach (var s in files)
        {
            File.Delete(s);
        }
    }

    #endregion
    
    #region Load Local

    protected override void LoadLocal()
    {
        LoadFromDisk();
    }

    private void LoadFromDisk( bool hasLoadingFailed = false, List<string> filesAttempted = null)
    {
        if (filesAttempted == null)
        {
            filesAttempted = new List<string>();
        }
        
        int attemptedCount = filesAttempted.Count;
        
        try
        {
            SaveSystem.isLoading = true;
            string filePath = findLatestFile(filesAttempted);

            if (!String.IsNullOrEmpty(filePath))
            {
                //add file to blacklist
                filesAttempted.Add(filePath);
                
                //if file path exists (note: the filePath is based on valid info and therefore only exists when an existing file has been found!
                if (File.Exists(filePath))
                {
                    string data        = File.ReadAllText(filePath);
                    
                    if (FentetixCoreEncryptPrefs.CheckHashMatch(data))
                    {
              
                        //if data successfully loaded -- raise success event
                        RaiseLoadComplete(data, SaveSystem.SaveStatus.Success);
                    }
                    else
                    {
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            RaiseLoadFailure(
                                SaveSystem.SaveStatus.HashFailure); 
                        });
     
                        LoadFromDisk(true, filesAttempted);
                    }
                }
                else
                {
                    LoadFromDisk(hasLoadingFailed, filesAttempted);
                }
                
                
            }
            else
            {
                SaveSystem.loadSucceeded = true;
                RaiseLoadComplete(string.Empty, SaveSystem.SaveStatus.NoValidSaves);
            }
        }
        catch (Exception ex)
        {
            if (hasLoadingFailed == false)
            {
                Analytics.LogEvent(AnalyticsEvent.Error, new Dictionary<string, object>() {{"content", "MSaveSys-Ex: " + ex.Message}});
                hasLoadingFailed = true;
            }
            
            if (filesAttempted.Count > attemptedCount)
            {
                LoadFromDisk( hasLoadingFailed, filesAttempted);
            }
        }
        finally
        {
            SaveSystem.isLoading = false;
        }
    }

    private string findLatestFile(List<string> blackList)
    {
        var filesDirectory = new DirectoryInfo(SaveSystem.StoragePath);
        
        var files = filesDirectory.GetFiles("fentetix*.json");

        if (files.Length == 0)
        {
            return null;
        }
        
        Array.Sort<FileInfo> ( files, ( f1, f2) => f2.LastWriteTimeUtc.CompareTo( f1.LastWriteTimeUtc));
        
        foreach (var t in files)
        {
            if (!blackList.Contains( t.FullName))
            {
                return t.FullName;
            }
        }

        if (files[0].LastWriteTimeUtc > DateTime.UtcNow)
        {
            if (SaveSystem.loadSucceeded == false)
            {
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    RaiseLoadFailure(SaveSystem.SaveStatus.TimeTraveler);
                });
            }
        }
        
        return null;
        
    }
    
    #endregion

    public override void DeleteLocalFiles()
    {
        var filesDirectory = new DirectoryInfo(Application.persistentDataPath);
        var files = filesDirectory.GetFiles("fentetix*.json");
        
        if (files.Length >= 1)
        {
            foreach (var t in files)
            {
                File.Delete(t.FullName);
            }
        }
    }
}
