using UnityEngine;

/// <summary>The button of a popup that offers a reward for watching an ad.</summary>
public class AdRewardButton : MonoBehaviour
{
}
