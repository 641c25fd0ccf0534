/*
 * Fills each weekday slot of the daily bonus result popup with a copy of a character prefab whose
 * level reflects that day's recorded result. Days still to come are left empty.
 */
using UnityEngine;

public class PopupDailyBonusLevelEnd : Popup
{
    public GameObject Gingerman3WithEff;
    public GameObject[] ObjDayOfWeek = new GameObject[7];
    public GameObject[] GingermanLevel = new GameObject[3];

    public override void Start()
    {
        base.Start();
        #region
        // The templates are hidden; only the instantiated copies below are shown.
        for (int i = 0; i < GingermanLevel.Length; i++)
            GingermanLevel[i].SetActive(false);

        int displayLevel = 0;
        for (int i = 0; i < ObjDayOfWeek.Length; i++)
        {
            // The cast treats 0 as Sunday and 6 as Saturday. A recorded 0 shows level 0, values
            // from 1 to MaxRewardBox - 1 show level 1, and exactly MaxRewardBox shows level 2.
            if (MonoSingleton<PlayerDataManager>.Instance.DailyBonusLevelHistory.ContainsKey((System.DayOfWeek)i))
            {
                if (MonoSingleton<PlayerDataManager>.Instance.DailyBonusLevelHistory[(System.DayOfWeek)i] == 0) //포기
                    displayLevel = 0;
                else if (MonoSingleton<PlayerDataManager>.Instance.DailyBonusLevelHistory[(System.DayOfWeek)i] > 0
                        && MonoSingleton<PlayerDataManager>.Instance.DailyBonusLevelHistory[(System.DayOfWeek)i] < PopupDailyBonusLevelReward.MaxRewardBox) //성공
                    displayLevel = 1;
                else if (MonoSingleton<PlayerDataManager>.Instance.DailyBonusLevelHistory[(System.DayOfWeek)i] == PopupDailyBonusLevelReward.MaxRewardBox) //만구
                    displayLevel = 2;
            }
            else
            {
                // For an unrecorded day with today Wednesday (3), Monday (1) shows level 0 and
                // Friday (5) shows nothing.
                if((int)System.DateTime.Now.DayOfWeek > i)
                {
                    displayLevel = 0;
                }
                else
                    displayLevel = -1;
            }

            if (displayLevel != -1)
            {
                GameObject go;
                if ((int)System.DateTime.Now.DayOfWeek == i && displayLevel == 2)
                {
                    go = Instantiate(Gingerman3WithEff);
                }
                else
                {
                    go = Instantiate(GingermanLevel[displayLevel]);
                }

                // SetParent keeps the world position, so the copy's local position and scale are
                // reset to the slot's origin. SetActive is needed because a copy of a hidden
                // template starts hidden.
                go.transform.SetParent(ObjDayOfWeek[i].transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
            }
        }
        #endregion
    }
}
