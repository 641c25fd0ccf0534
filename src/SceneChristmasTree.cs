using UnityEngine;
using UnityEngine.UI;

/// <summary>The Christmas event's tree, decorated with the decorations drawn in the event.</summary>
public class SceneChristmasTree : SceneClass
{
    public Camera UICamera;
    public CanvasScaler UICanvasScalar;
    public GameObject[] decoObjs;
    public Image rewardBoxImage;
}
