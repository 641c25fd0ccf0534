/*
 * Pairs the shared effect settings with a CharacterAnimationGretel move-state key.
 */
using UnityEngine;
using System;

[Serializable]
public class CharacterActionEffectGretel : CharacterActionEffect
{
	public CharacterAnimationGretel.MoveStateKey animationKey;
}
