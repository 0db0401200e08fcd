/*
 * Wraps Google Play Games Services behind one lazily created shared instance, and Initialize must
 * run first so PlayGamesPlatform becomes Unity's active Social backend with saved games enabled.
 * Sign-in, profile, achievement and leaderboard calls go through Social and do nothing while the
 * local user is signed out. Cloud save and load are asynchronous two-step chains: the fixed slot
 * is opened with automatic conflict resolution, then bytes are committed or read, and the outcome
 * goes back through a stored caller callback. Text is stored as UTF-8, and the pending save text
 * and the two callbacks live in fields that these chains share.
 */
using System;
using System.Diagnostics;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class GooglePlayGamesManager {
    
    //  フィールド変数
    private bool debugMode;
    /// <summary>
    /// Holds the text for the pending commit. CloudSave sets it, saveCallback reads it once the
    /// slot is open, and each successful load also overwrites it.
    /// </summary>
    private string saveString = string.Empty;
    /// <summary>
    /// Only the callback from the latest CloudSave is kept, so a second call before the first
    /// finishes routes both results to the newer callback.
    /// </summary>
    private Action<bool, string> m_saveCallbackMethod;
    private Action<bool, string> m_loadCallbackMethod;
    
    
    #region Systemプロパティ
    private static GooglePlayGamesManager _instance;    // シングルトン
    
    /// <summary>
    /// The instance is created on the first read, and every later read returns that same object.
    /// </summary>
    public static GooglePlayGamesManager Instance {
        get {
            if(_instance == null) {
                _instance = new GooglePlayGamesManager();
            }
            return _instance;
        }
    }
    
    /// <summary>
    /// This only gates logger output and changes nothing else in how the manager behaves.
    /// </summary>
    public void SetDebug(bool state) {
        debugMode = state;
    }
    #endregion
    
    #region AuthManager
    
    
    /// <summary>
    /// This must run before any other member, because the rest cast Social.Active to
    /// PlayGamesPlatform and the saved-game calls need EnableSavedGames.
    /// </summary>
    public void Initialize() {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(config);
        
        PlayGamesPlatform.Activate();
    }
    
    /// サインイン
    public void SignIn(Action<bool> callback) {
        // When the user is already signed in, authentication is skipped and the callback gets true
        // at once; otherwise it gets Authenticate's result.
        if(!IsAuthenticated()) {
            Social.localUser.Authenticate((bool success) => {
                if(callback != null) {
                    callback(success);
                }
            });
        }else if(callback != null) {
            callback(true);
        }
    }
    
    /// サインアウト
    public void SignOut() {
        // The cast relies on Initialize having activated PlayGamesPlatform.
        if(IsAuthenticated()) {
            ((PlayGamesPlatform)Social.Active).SignOut();
        }
    }
    
    #region Profile
    
    /// <summary>
    /// Returns null when the user is signed out or when no profile image has been loaded.
    /// </summary>
    public Texture2D GetImage() {
        Texture2D image = null;
        
        if(IsAuthenticated() && Social.localUser.image != null) {
            image = Social.localUser.image;
        }
        
        return image;
    }
    #endregion
    
    #endregion
    
    #region AchievementManager
    
    /// 実績UI表示
    public void ShowAchievementUI() {
        if(IsAuthenticated()) {
            Social.ShowAchievementsUI();
        }
    }
    
    /// 実績の解除
    public void ReportAchievement(string achievementId, float value = 100.0f, Action<bool> callback = null) {
        // The default of 100 reports full progress. When signed out nothing is sent and the
        // callback is never invoked.
        if(IsAuthenticated()) {
            Social.ReportProgress(achievementId, value, (bool success) => {
                if(callback != null) {
                    callback(success);
                }
            });
        }
    }
    #endregion
    
    #region LeaderboardManager
    
    /// リーダーボード表示
    public void ShowLeaderboardUI() {
        if(IsAuthenticated()) {
            Social.ShowLeaderboardUI();
        }
    }
    
    /// スコアの送信
    public void ReportScore(string board, long value, Action<bool> callback = null) {
        // A signed-out call is dropped without invoking the callback. Social.ReportScore takes the
        // score before the board id, the reverse of this method's order.
        if(IsAuthenticated()) {
            Social.ReportScore(value, board, (bool success) => {
                if(callback != null) {
                    callback(success);
                }
            });
        }
    }
    #endregion
    
    #region SavedGameManager
    
    /// <summary>
    /// Every save and load uses this single slot name, so each player has exactly one cloud save.
    /// </summary>
    private static string m_saveName = "game_save_name";
    
    /// クラウドに保存
    public void CloudSave(string message, Action<bool, string> callback = null) {
        // The callback is stored before the auth check, so the signed-out branch can report false
        // through it along with the unsent message.
        m_saveCallbackMethod = callback;
        
        if(IsAuthenticated()) {
            // Kept in a field because the open callback receives only status and metadata;
            // saveCallback turns it into bytes.
            saveString = message;
            
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(m_saveName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, saveCallback);
        }else {
            if(m_saveCallbackMethod != null) {
                m_saveCallbackMethod(false, message);
            }
            
            logger("未認証エラー");
        }
    }
    /// クラウドから読み込み
    public void CloudLoad(Action<bool, string> callback = null) {
        // Stored so loadCallback and loadResultCallback can finish the chain asynchronously.
        m_loadCallbackMethod = callback;
        
        if(IsAuthenticated()) {
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(m_saveName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, loadCallback);
        }else {
            if(m_loadCallbackMethod != null) {
                m_loadCallbackMethod(false, string.Empty);
            }
            
            logger("未認証エラー");
        }
    }
    
    /// <summary>
    /// Opens the picker for at most one save, with new and delete buttons shown. The empty lambda
    /// discards whatever the user selects.
    /// </summary>
    public void ShowSaveDataUI() {
        if(IsAuthenticated()) {
            showSaveDataUI(Social.localUser, (SelectUIStatus status, ISavedGameMetadata game) => {});
        }
    }
    #endregion
    
    /// 認証状態
    public bool IsAuthenticated() {
        // Reads Social.localUser, so the result reflects whichever Social backend is active.
        return Social.localUser.authenticated;
    }
    
    #region Utility
    
    /// <summary>
    /// Builds a prefix such as "[GooglePlayGamesManager:saveCallback(0)] " from frame 1, the method
    /// that called getTag. The line number is 0 when no debug symbols are available.
    /// </summary>
    private string getTag() {
        string TAG = string.Empty;
        
        TAG += "[";
        TAG += this.GetType().FullName;
        TAG += ":" + new StackFrame(1,true).GetMethod().Name;
        TAG += "(" + new StackFrame(1,true).GetFileLineNumber() + ")";
        TAG += "] ";
        
        return TAG;
    }
    
    private void logger(string message) {
        // Every message is written as an error, informational ones included, and only after
        // SetDebug(true).
        if(debugMode) {
            UnityEngine.Debug.LogError(message);
        }
    }
    
    /// <summary>
    /// Second step of a save. A successful open commits the UTF-8 bytes of saveString with an empty
    /// metadata update; on failure the chain ends and the caller gets false with saveString.
    /// </summary>
    private void saveCallback(SavedGameRequestStatus status, ISavedGameMetadata game) {
        if(status == SavedGameRequestStatus.Success) {
            byte[] bytes = strToBytes(saveString);
            SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
            SavedGameMetadataUpdate updatedMetadata = builder.Build();
            
            ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, bytes, saveResultCallback);
        }else {
            logger(getTag()+"セーブデータエラー: "+status);
            
            if(m_saveCallbackMethod != null) {
                m_saveCallbackMethod(false, saveString);
            }
        }
    }
    /// <summary>
    /// Final step of a save. The caller's flag is true only for Success, and the text passed back
    /// is always saveString.
    /// </summary>
    private void saveResultCallback(SavedGameRequestStatus status, ISavedGameMetadata game) {
        bool state = false;
        
        if(status == SavedGameRequestStatus.Success) {
            state = true;
        }else {
            logger(getTag()+"セーブエラー: "+status);
        }
        
        if(m_saveCallbackMethod != null) {
            m_saveCallbackMethod(state, saveString);
        }
    }
    /// <summary>
    /// Second step of a load. A successful open reads the slot's bytes; otherwise the caller gets
    /// false and an empty string.
    /// </summary>
    private void loadCallback(SavedGameRequestStatus status, ISavedGameMetadata game) {
        if(status == SavedGameRequestStatus.Success) {
            ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, loadResultCallback);
        }else {
            logger(getTag()+"セーブデータエラー: "+status);
            
            if(m_loadCallbackMethod != null) {
                m_loadCallbackMethod(false, string.Empty);
            }
        }
    }
    /// <summary>
    /// Final step of a load. A null or empty payload yields false and "(No Data)", a read error
    /// yields false and an empty string, and other data is decoded and also copied into saveString.
    /// </summary>
    private void loadResultCallback(SavedGameRequestStatus status, byte[] data) {
        string message = string.Empty;
        bool state = false;
        
        if(status == SavedGameRequestStatus.Success){
            if(data == null || data.Length == 0) {
                message = "(No Data)";
                
                logger(getTag()+"セーブデータがありません");
            }else {
                state = true;
                message = saveString = bytesToStr(data);
                
                logger(getTag()+"セーブデータ: "+saveString);
            }
        }else {
            logger(getTag()+"ロードエラー: "+status);
        }
        
        if(m_loadCallbackMethod != null) {
            m_loadCallbackMethod(state, message);
        }
    }
    
    /// <summary>
    /// strToBytes and bytesToStr must use the same encoding, or loaded text will not match what was
    /// saved.
    /// </summary>
    private byte[] strToBytes(string str) {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
        
        return bytes;
    }
    private string bytesToStr(byte[] bytes) {
        string str = System.Text.Encoding.UTF8.GetString(bytes);
        
        return str;
    }
    
    /// <summary>
    /// When the SavedGame client is null, this only logs. The user's name is passed as the picker's
    /// title.
    /// </summary>
    private void showSaveDataUI(ILocalUser user, Action<SelectUIStatus, ISavedGameMetadata> callback) {
        uint maxNumToDisplay = 1;
        bool newButton = true;
        bool deleteButton = true;
        
        ISavedGameClient savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
        
        if(savedGameClient != null) {
                savedGameClient.ShowSelectSavedGameUI(user.userName, maxNumToDisplay, newButton, deleteButton, (SelectUIStatus status, ISavedGameMetadata saveGame) => {
                // Every status, errors included, goes to the caller; the picker is not reopened.
                if(callback != null) {
                    callback(status, saveGame);
                }
            });
        }else {
            logger(getTag()+"セーブデータがありません");
        }
    }
    
    #endregion
}
