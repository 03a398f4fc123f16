/*
 * Provides typed getters and setters over StorageProvider. Each setting has a fixed key and a
 * default used when no value is stored. The town index and swipe length have static caches, and
 * the per-town mission keys are built from a pattern plus the town id. allKeys lists the fixed
 * keys. Changing the town alert raises an event before the new value is stored.
 */
using UnityEngine;

public class Storage {

    static string currentCarIndexId = "KG_current_car_index";
    static string currentTownIndexId = "KG_current_town_index";
    static string currentPaneIndexId = "KG_current_pane_index";
    static string townMissionIdPattern = "KG_current_mission_in_town_";
    static string townAlertId = "KG_town_alert_index";
    static string firstGameId = "KG_first_game_b";
    static string gameIndex = "KG_game_index";
    static string nextPresentIndex = "KG_next_present_index";
    static string unclamedPresent = "KG_unclamed_present";
    static string isEnableAudioStr = "KG_is_enable_audio";
    static string isEnableMusicStr = "KG_is_enable_music";
    static string swipeLengthStr = "KG_swipe_length";
    static string hiscore = "KG_hiscore";
    static string alredyGotReviewReward = "KG_review_reward";
    static string qualitySettings = "KG_quality";
    static string weatherSettings = "KG_weather_settings";
    static string controlsSettings = "KG_controls_settings";

    static string dailyDay = "KG_daily_day";
    static string dailyType = "KG_daily_type";
    static string dailyCount = "KG_daily_count";
    static string dailyIndex = "KG_daily_index";
    static string dailyFinished = "KG_daily_finished";
    static string dailyPendingReward = "KG_daily_pending_reward";

    static string leagueName = "KG_league_name";
    static string leagueEnterFirstTimePrompt = "KG_league_ft_prompt";

    static string hasTwitterReward = "KG_twitter_reward";
    static string hasFacebookReward = "KG_facebook_reward";
    static string hasStoreRateReward = "KG_storerate_reward";

    static string isLeagueEnabled = "KG_is_league_enabled";

    /// <summary>
    /// Per-town mission keys are not listed here, because they are built at run time from
    /// townMissionIdPattern.
    /// </summary>
    public static string[] allKeys = new string[] {
        currentCarIndexId,
        currentTownIndexId,
        currentPaneIndexId,
        townAlertId,
        firstGameId,
        gameIndex,
        nextPresentIndex,
        unclamedPresent,
        isEnableAudioStr,
        isEnableMusicStr,
        swipeLengthStr,
        hiscore,
        alredyGotReviewReward,
        qualitySettings,
        weatherSettings,
        controlsSettings,
        dailyDay,
        dailyType,
        dailyCount,
        dailyIndex,
        dailyFinished,
        dailyPendingReward,
        leagueName,
        leagueEnterFirstTimePrompt,
        hasTwitterReward,
        hasFacebookReward,
        hasStoreRateReward,
        isLeagueEnabled
    };



    /// <summary>
    /// The key is the pattern plus the town id, so town 2 uses "KG_current_mission_in_town_2". The
    /// default is 0.
    /// </summary>
    public static int GetCurMissionInTown (int townId) {
        return StorageProvider.GetInt (townMissionIdPattern + townId.ToString (), 0);
    }

    public static void SetCurMissionInTown (int townId, int missionIndex) {
        StorageProvider.SetValue (townMissionIdPattern + townId.ToString (), missionIndex.ToString ());
    }

    /// <summary>
    /// A value of -1 means not loaded yet. After the first read or set, the stored key is not read
    /// again, so writes made straight through StorageProvider are not seen.
    /// </summary>
    static int townIndexCahce = -1;
    public static int GetCurTownInd () {
        if (townIndexCahce != -1) {
            return townIndexCahce;
        }

        townIndexCahce = StorageProvider.GetInt (currentTownIndexId, 0);
        return townIndexCahce;
    }

    public static int GetCurPaneInd () {
        return StorageProvider.GetInt (currentPaneIndexId, 0);
    }

    public static void SetCurPaneInd (int paneIndex) {
        StorageProvider.SetValue (currentPaneIndexId, paneIndex.ToString ());
    }

    public static void SetCurTownInd (int townIndex) {
        townIndexCahce = townIndex;
        StorageProvider.SetValue (currentTownIndexId, townIndex.ToString ());
    }

    public static void SetCurCarInd (int carIndex) {
        StorageProvider.SetValue (currentCarIndexId, carIndex.ToString ());
    }

    public static int GetCurCarInd () {
        return StorageProvider.GetInt (currentCarIndexId, 0);
    }

    public static bool GetNewTownAlert () {
        return StorageProvider.GetBool (townAlertId, false);
    }

    public static void ChangeNewTownAlert (bool showAlert) {
        // Listeners run before the value is stored, so a handler that calls GetNewTownAlert still
        // gets the old value.
        EventManager.TriggerEvent<bool> (Events.ChangeTownAlertStatus, showAlert);
        StorageProvider.SetBool (townAlertId, showAlert);
    }

    public static bool IsFirstGame () {
        // The default is true, so a missing key means this is the first game.
        return StorageProvider.GetBool (firstGameId, true);
    }

    public static void SetNotFirstGame () {
        StorageProvider.SetBool (firstGameId, false);
    }

    public static int GetGameIndex () {
        return StorageProvider.GetInt (gameIndex, 0);
    }

    public static int GetNextPresentIndex () {
        return StorageProvider.GetInt (nextPresentIndex, 0);
    }

    public static void SetNextPresentIndex (int index) {
        StorageProvider.SetValue (nextPresentIndex, index.ToString ());
    }

    /// <summary>
    /// Reads, adds one, stores, and returns the new value; from an empty store the first call
    /// returns 1.
    /// </summary>
    public static int IncGameIndex () {
        int val = GetGameIndex () + 1;
        StorageProvider.SetValue (gameIndex, val.ToString ());
        return val;
    }

    public static bool hasUnclamedPresent () {
        // The default is true, so a fresh install has a present waiting.
        return StorageProvider.GetBool (unclamedPresent, true);
    }

    public static void setUnclamedPresent (bool hasPresent) {
        StorageProvider.SetBool (unclamedPresent, hasPresent);
    }

    public static bool isEnableAudio () {
        return StorageProvider.GetBool (isEnableAudioStr, true);
    }

    public static bool isEnableMusic () {
        return StorageProvider.GetBool (isEnableMusicStr, true);
    }

    public static bool ToggleEnableAudio () {
        // The default is true, so the first toggle on a fresh install stores and returns false.
        bool curValue = !StorageProvider.GetBool(isEnableAudioStr, true);
        StorageProvider.SetBool(isEnableAudioStr, curValue);
        return curValue;
    }

    public static bool ToggleEnableMusic () {
        bool curValue = !StorageProvider.GetBool(isEnableMusicStr, true);
        StorageProvider.SetBool(isEnableMusicStr, curValue);
        return curValue;
    }

    static int swipeLengthCache = -1;
    /// <summary>
    /// The cache is filled only by SetSwipeLength; until then, each read goes to storage with a
    /// default of 52.
    /// </summary>
    public static int GetSwipeLength () {
        if (swipeLengthCache != -1) {
            return swipeLengthCache;
        }

        return StorageProvider.GetInt (swipeLengthStr, 52);
    }

    public static void SetSwipeLength (int swipeLength) {
        swipeLengthCache = swipeLength;
        StorageProvider.SetValue (swipeLengthStr, swipeLength.ToString ());
    }

    public static int GetHighScore () {
        return StorageProvider.GetInt (hiscore, 0);
    }

    /// <summary>
    /// Check If this score is better than stored. Saves it
    /// </summary>
    /// <returns>Is this score better than high score</returns>
    public static bool isNewHighScore (int score) {
        // The comparison is strict: with 40 stored, a score of 40 returns false, while 41 is saved
        // and returns true.
        int stored = StorageProvider.GetInt (hiscore, 0);
        if (score > stored) {
            StorageProvider.SetValue (hiscore, score.ToString ());
            return true;
        }
        return false;
    }

    static bool IsModern() {
        Debug.LogFormat("GraphicsAPI: {0}, Memory: {1}", SystemInfo.graphicsDeviceType, SystemInfo.systemMemorySize);
        bool isApi = SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Vulkan || SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3;
        // systemMemorySize is in megabytes, so a device needs more than 1500 MB and either Vulkan
        // or OpenGL ES 3.
        bool isMemory = SystemInfo.systemMemorySize > 1500;
        return isApi && isMemory;
    }

    public static int GetQualitySettings() {
        // The device check sets only the default; a stored choice always wins.
        int defaultQlt = IsModern() ? 2 : 1;
        return StorageProvider.GetInt(qualitySettings, defaultQlt);
    }

    public static void SetQualitySettings(int quality) {
        StorageProvider.SetValue(qualitySettings, quality.ToString());
    }

    public static bool isAlternativeControls () {
        return StorageProvider.GetBool (controlsSettings, false);
    }

    public static void SetAlternativeControlsSettings(bool isEnabled) {
        StorageProvider.SetBool (controlsSettings, isEnabled);
    }

    public static bool isWeatherEnabled() {
        return StorageProvider.GetBool(weatherSettings, false);
    }

    public static void SetWeatherSettings(bool isEnabled) {
        StorageProvider.SetBool(weatherSettings, isEnabled);
    }

    public static int GetLastDailyDay() {
        // A value of -1 means no daily entry has been recorded.
        return StorageProvider.GetInt(dailyDay, -1);
    }

    public static void SetLastDailyDay(int day) {
        StorageProvider.SetValue (dailyDay, day.ToString());
    }

    public static DailyEnum GetLastDailyType() {
        // The stored int is cast without validation, so an unknown number becomes an undefined
        // DailyEnum value without error.
        return (DailyEnum) StorageProvider.GetInt(dailyType, 0);
    }

    public static void SetLastDailyType(DailyEnum daily) {
        StorageProvider.SetValue(dailyType, ((int)daily).ToString());
    }

    public static int GetLastDailyCount() {
        return StorageProvider.GetInt(dailyCount);
    }

    public static void SetLastDailyCount(int count) {
        StorageProvider.SetValue(dailyCount, count.ToString());
    }

    public static int GetLastDailyIndex() {
        return StorageProvider.GetInt(dailyIndex);
    }

    public static void SetLastDailyIndex(int index) {
        StorageProvider.SetValue(dailyIndex, index.ToString());
    }

    public static void SetLastDailyFinished(bool isFinished) {
        StorageProvider.SetBool(dailyFinished, isFinished);
    }

    public static bool GetLastDailyFinished() {
        return StorageProvider.GetBool(dailyFinished);
    }

    public static void SetLastDailyPendingReward(bool isPending) {
        StorageProvider.SetBool(dailyPendingReward, isPending);
    }

    public static bool GetLastDailyPendingReward() {
        return StorageProvider.GetBool(dailyPendingReward);
    }

    public static bool GetTwitterReward() {
        return StorageProvider.GetBool(hasTwitterReward);
    }

    public static bool GetFaceBookReward() {
        return StorageProvider.GetBool(hasFacebookReward);
    }

    public static bool GetRateReward() {
        return StorageProvider.GetBool(hasStoreRateReward);
    }

    /// <summary>
    /// These reward flags are only ever set to true; nothing in this class clears them.
    /// </summary>
    public static void SetTwitterReward() {
        StorageProvider.SetBool(hasTwitterReward, true);
    }

    public static void SetFaceBookReward() {
        StorageProvider.SetBool(hasFacebookReward, true);
    }

    public static void SetRateReward() {
        StorageProvider.SetBool(hasStoreRateReward, true);
    }

    public static bool IsLeagueEnabled() {
        return StorageProvider.GetBool(isLeagueEnabled, false);
    }

    public static void SetLeagueEnabled() {
        StorageProvider.SetBool(isLeagueEnabled, true);
    }

    public static void SetLeagueName(string name) {
        StorageProvider.SetValue(leagueName, name);
    }

    public static string GetLeagueName() {
        return StorageProvider.GetValue(leagueName);
    }

    public static bool hasShowedLeaguePrompt() {
        return StorageProvider.GetBool(leagueEnterFirstTimePrompt, false);
    }
    
    public static void SetShowedLeaguePrompt() {
        StorageProvider.SetBool(leagueEnterFirstTimePrompt, true);
    }
}
