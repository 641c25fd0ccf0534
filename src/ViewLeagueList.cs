using UnityEngine;

/// <summary>The list of the leagues beside the league ranking.</summary>
public class ViewLeagueList : MonoBehaviour
{
}
