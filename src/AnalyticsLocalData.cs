/*
 * Keeps a small analytics record in PlayerPrefs as JSON under one key. Awake loads it, while Save
 * only marks it dirty, so LateUpdate writes it at most once per frame however many Save calls came
 * in.
 */
using UnityEngine;

[System.Serializable]
public class AnalyticsLocalData
{
    public int successiveWinCount;
}


public class AnalyticsLocalDataManager : MonoSingleton<AnalyticsLocalDataManager>
{
    public AnalyticsLocalData Data = new AnalyticsLocalData();
    readonly string PrefsKey = "Analytics";

    bool dirtyValue;

    public override void Awake()
    {
        base.Awake();

        string str = PlayerPrefs.GetString(PrefsKey, string.Empty);
        // A missing or empty entry keeps the default record.
        if (string.IsNullOrEmpty(str) == false)
        {
            Data = JsonUtility.FromJson<AnalyticsLocalData>(str);
        }
    }

    public void Save()
    {
        dirtyValue = true;
    }

    private void LateUpdate()
    {
        if (dirtyValue)
        {
            dirtyValue = false;
            PlayerPrefs.SetString(PrefsKey, JsonUtility.ToJson(Data));
        }
    }
}
