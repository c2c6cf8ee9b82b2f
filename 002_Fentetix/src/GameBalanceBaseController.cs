using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

#if MOBILE_FIREBASE
using Firebase.RemoteConfig;
#endif

public class GameBalanceBaseController {

    protected static GameBalanceBaseController _instance;

    public static GameBalanceBaseController Instance {
        get {
            if (_instance == null) {
                _instance = new FirebaseGameBalanceController();                
            }
            return _instance;
        }
    }

    public GameBalanceBaseController() {

    }

    public virtual void DownloadAllGameBalance() {

    }

    public virtual void DownloadGameBalanceForValues(Dictionary<string, object> values) {
        
    }

    public virtual void UpdateServerGameBalanceValues(Dictionary<string, object> dictionaryContent, bool shouldWipeConditionals = false) {

    }

    public virtual void FormatGameBalanceDictionary(Dictionary<string, object> dictionaryGameBalance, bool shouldPopuplateDictionary = false) {

    }

    public virtual void UploadAllServerGameBalanceValues() {
        
    }
}
