using UnityEngine;

/// <summary>Gretel's animations in the garden: each move state plays with the action effects given for it.</summary>
public class CharacterAnimationGretel : CharacterAnimationBase
{
    public enum MoveStateKey
    {
        Idle,
        Walk,
        Water,
    }

    public CharacterActionEffectGretel[] actionEffects = new CharacterActionEffectGretel[0];

    public override void Start()
    {
        base.Start();
        characterName = CharacterName.Gretel;
    }

    public void Play(MoveStateKey key)
    {
        ChangeAnimation((int)key);
        foreach (CharacterActionEffectGretel effect in actionEffects)
        {
            if (effect != null && effect.animationKey == key && effect.PrefabEffect)
            {
                PlayActionEffect(effect);
            }
        }
    }
}
