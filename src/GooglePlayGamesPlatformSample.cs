/*
 * Drives the manager from an immediate-mode Unity GUI as a manual test screen. Start initializes
 * the platform and attempts sign-in. OnGUI redraws each frame a sign-in/sign-out toggle and, while
 * authenticated, the profile image plus buttons for achievements, scores and cloud saves. Save and
 * load results are printed with Debug.LogError.
 */
using System;
using UnityEngine;


public class GooglePlayGamesPlatformSample : MonoBehaviour{
    
    /// <summary>
    /// Written into the shared GUI skin every frame, so it applies to all buttons and labels drawn
    /// with that skin.
    /// </summary>
    private const int FontSize = 32;
    
    private bool mWaitingForAuth;
    
    void Start() {
        // Initialize must come before SignIn so that Social.localUser belongs to the Play Games
        // platform.
        GooglePlayGamesManager.Instance.Initialize();
        
        GooglePlayGamesManager.Instance.SignIn(null);
    }
    
    void OnGUI() {
        GUI.skin.button.fontSize = FontSize;
        GUI.skin.label.fontSize = FontSize;
        
        // Sizes are fractions of the screen. On a 1080×1920 screen the top button is 1026×288 at
        // (27, 96).
        Rect buttonRect = new Rect(0.025f*Screen.width, 0.05f*Screen.height, 0.95f*Screen.width, 0.15f*Screen.height);
        // A square whose side equals the button height; on that screen it is 288 wide at (378,
        // 432).
        Rect rect = new Rect(0.35f*Screen.width, 0.225f*Screen.height, buttonRect.height, buttonRect.height);
        string label;
        
        if(GooglePlayGamesManager.Instance.IsAuthenticated()) {
            label = "サインアウト";
            
            Texture2D texture = GooglePlayGamesManager.Instance.GetImage();
            
            if(texture != null) {
                GUI.DrawTexture(rect, texture, ScaleMode.ScaleToFit);
            }
            
            Show();
            Post();
            Cloud();
        }else {
            label = "サインイン";
        }
        
        // A single button toggles the session: it signs in when signed out and signs out
        // otherwise.
        if(GUI.Button(buttonRect, label)) {
            if(!GooglePlayGamesManager.Instance.IsAuthenticated()) {
                GooglePlayGamesManager.Instance.SignIn(null);
            }else {
                GooglePlayGamesManager.Instance.SignOut();
            }
        }
    }
    
    private void Show() {
        if(GUI.Button(new Rect(0.025f*Screen.width, 0.4f*Screen.height, 0.3f*Screen.width, 0.15f*Screen.height), "実績")) {
            GooglePlayGamesManager.Instance.ShowAchievementUI();
        }
        if(GUI.Button(new Rect(0.675f*Screen.width, 0.4f*Screen.height, 0.3f*Screen.width, 0.15f*Screen.height), "スコア")) {
            GooglePlayGamesManager.Instance.ShowLeaderboardUI();
        }
    }
    
    private void Post() {
        if(GUI.Button(new Rect(0.025f*Screen.width, 0.6f*Screen.height, 0.3f*Screen.width, 0.15f*Screen.height), "実績解除")) {
            GooglePlayGamesManager.Instance.ReportAchievement(GPGSIds.achievement_test1);
        }
        if(GUI.Button(new Rect(0.675f*Screen.width, 0.6f*Screen.height, 0.3f*Screen.width, 0.15f*Screen.height), "スコア送信")) {
            GooglePlayGamesManager.Instance.ReportScore(GPGSIds.leaderboard_, 123456789);
        }
    }

    /// <summary>
    /// The three buttons share the bottom row at x fractions 0.025, 0.35 and 0.675, each 0.3 of the
    /// screen wide.
    /// </summary>
    private void Cloud() {
        if(GUI.Button(new Rect(0.025f*Screen.width, 0.8f*Screen.height, 0.3f*Screen.width, 0.15f*Screen.height), "データ確認")) {
            GooglePlayGamesManager.Instance.ShowSaveDataUI();
        }
        if(GUI.Button(new Rect(0.35f*Screen.width, 0.8f*Screen.height, 0.3f*Screen.width, 0.15f*Screen.height), "セーブ")) {
            // The saved text includes DateTime.Now, so successive saves differ and a load shows
            // which one was read.
            GooglePlayGamesManager.Instance.CloudSave("Time is "+DateTime.Now, saveCallback);
        }
        if(GUI.Button(new Rect(0.675f*Screen.width, 0.8f*Screen.height, 0.3f*Screen.width, 0.15f*Screen.height), "ロード")) {
            GooglePlayGamesManager.Instance.CloudLoad(loadCallback);
        }
    }
    
    /// <summary>
    /// Logs the manager's success flag together with the text it passed back.
    /// </summary>
    private void saveCallback(bool state, string result) {
        Debug.LogError("SAVE "+state+":"+result);
    }
    private void loadCallback(bool state, string result) {
        Debug.LogError("LOAD "+state+":"+result);
    }
}
