/*
 * Holds the tutorial step lists in one Unity component, one list of TutorialBlockerScript per
 * tutorial, filled in Awake from the text asset named by DataFile. Every list starts empty, and
 * JsonUtility.FromJsonOverwrite changes only the fields whose names appear in the JSON. A list the
 * JSON leaves out stays empty, and a missing asset leaves all of them empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The scripts of the tutorials, a list of steps for each TutorialBlockerType, read from Resources/tutorial_list.</summary>
public class TutorialList : MonoBehaviour
{
    public const string DataFile = "tutorial_list";

    public List<TutorialBlockerScript> listScriptGameFirstStart = new List<TutorialBlockerScript>();
    public List<TutorialBlockerScript> listScriptPreBooster = new List<TutorialBlockerScript>();
    public List<TutorialBlockerScript> listScriptBuyCoin = new List<TutorialBlockerScript>();
    public List<TutorialBlockerScript> listScriptBuyLife = new List<TutorialBlockerScript>();
    public List<TutorialBlockerScript> listScriptBuy5Move = new List<TutorialBlockerScript>();
    public List<TutorialBlockerScript> listScriptInGameItemStoreHammer = new List<TutorialBlockerScript>();
    public List<TutorialBlockerScript> listScriptInGameItemStoreCandyPack = new List<TutorialBlockerScript>();
    public List<TutorialBlockerScript> listScriptInGameItemStoreCandyCranes = new List<TutorialBlockerScript>();
    public List<TutorialBlockerScript> listScriptInGameItemStoreShuffle = new List<TutorialBlockerScript>();
    public List<TutorialBlockerScript> listScriptStepSpin = new List<TutorialBlockerScript>();
    public List<TutorialBlockerScript> listScriptEventSpin = new List<TutorialBlockerScript>();
    public List<TutorialBlockerScript> listScriptChristmasEvent = new List<TutorialBlockerScript>();
    public List<TutorialBlockerScript> listScriptValentineEvent = new List<TutorialBlockerScript>();
    public List<TutorialBlockerScript> listScriptCommonSeasonalEvent = new List<TutorialBlockerScript>();
    public List<TutorialBlockerScript> listScriptGretelsTreeFirst = new List<TutorialBlockerScript>();

    void Awake()
    {
        // Resources.Load takes the path without an extension, relative to a Resources folder, and
        // returns null when nothing is found there; the check below then skips loading without an
        // error.
        TextAsset data = Resources.Load<TextAsset>(DataFile);
        if (data != null)
        {
            JsonUtility.FromJsonOverwrite(data.text, this);
        }
    }
}
