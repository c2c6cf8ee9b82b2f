/*
 * Base class for platform save back-ends. Save and Load start a new thread that runs the
 * subclass's SaveLocal or LoadLocal, and results come back only through the three events, which
 * the Raise helpers fire on whatever thread calls them.
 */
using System;
using System.Threading;
using Fentetix;

public abstract class PlatformSaveSystem
{
    public abstract void DeleteLocalFiles();

    public event Action<bool> OnSaveComplete;
    public event Action<string, SaveSystem.SaveStatus, bool> OnLoadComplete;
    public event Action<SaveSystem.SaveStatus, string> OnLoadFailure;

    #region Save/Load Methods

    public virtual void Save(string path, bool isClosing, string jsonSaveData)
    {
        new Thread(() =>
        {
            SaveLocal(jsonSaveData, path);
        }).Start();
    }
    
    public virtual void Load( )
    {
        new Thread(() =>
        {
            LoadLocal();
        }).Start();
    }

    public virtual void LoadFromCloudString( string jsonData, bool checkHash = true, bool loadLocalOnFailure = true)
    {
        // A cloud string that fails the hash check reports HashFailure on the main thread through
        // the dispatcher. If loadLocalOnFailure is set, it then falls back to LoadLocal on the
        // calling thread rather than on a new one.
        if( checkHash && !FentetixCoreEncryptPrefs.CheckHashMatch( jsonData))
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                RaiseLoadFailure(SaveSystem.SaveStatus.HashFailure);
            });

            if( loadLocalOnFailure)
            {
                LoadLocal();
            }
            
            return;
        }

        // With checkHash false the string is passed on unverified, and the flag travels with the
        // event so handlers can tell.
        RaiseLoadComplete( jsonData, SaveSystem.SaveStatus.Success, checkHash);
    }

    protected abstract void SaveLocal(string jsonSaveData, string path);
    protected abstract void LoadLocal();
    
    #endregion

    #region Invoke Methods

    protected void RaiseSaveComplete(bool success)
    {
        if (OnSaveComplete != null)
        {
            OnSaveComplete(success);
        }
    }

    protected void RaiseLoadComplete(string saveData, SaveSystem.SaveStatus status, bool checkHash = true)
    {
        if (OnLoadComplete != null)
        {
            OnLoadComplete(saveData, status, checkHash);
        }
    }

    protected void RaiseLoadFailure(SaveSystem.SaveStatus status, string error = "")
    {
        if (OnLoadFailure != null)
        {
            OnLoadFailure(status, error);
        }
    }
    #endregion
}
