using UnityEngine;
using UnityEngine.UI;

/// <summary>A row of the lobby's friend ranking: rank, name and stars.</summary>
public class ItemsLobbyRanking : MonoBehaviour
{
    public Text TextRank;
    public Text TextName;
    public Text TextScore;

    public string uid;
    public int ranking;

    public void SetItem(int rank, RankingInfo info)
    {
        ranking = rank;
        uid = info.uid;
        TextRank.text = rank.ToString();
        TextName.text = info.name;
        TextScore.text = Utils.GetCurrencyNumberString(info.starPoint);
    }
}
