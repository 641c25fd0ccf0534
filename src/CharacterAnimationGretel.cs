using UnityEngine;

/// <summary>Gretel's animations in the garden.</summary>
public class CharacterAnimationGretel : MonoBehaviour
{
    public enum MoveStateKey
    {
        Idle,
        Walk,
        Water,
    }
}
