/*
 * Base for character animation. It sets an Animator move state through an integer plus a trigger,
 * and plays pooled effect prefabs, but only for Gretel and Witch. A delayed coroutine spawns each
 * effect from its character's pool, records the prefab's child scales once, rescales the children
 * to the character, tracks the effect and may schedule its despawn. CancelActionEffect stops the
 * pending coroutines and despawns the tracked effects that are still spawned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// startDelay is in seconds before the spawn; with no PositionNode the effect is placed at the
/// character's position; a duration above zero schedules the despawn.
/// </summary>
[Serializable]
public class CharacterActionEffect
{
	public float startDelay = 0f;
	public Transform PositionNode;
	public GameObject PrefabEffect;
	public float duration;
}

public class CharacterAnimationBase : MonoBehaviour
{
	protected static readonly string ANIM_PARAM_CANCEL_TRIGGER = "CancelTrigger";
	protected static readonly string ANIM_PARAM_STATE_TRIGGER = "StateTrigger";
	protected static readonly string ANIM_PARAM_MOVE_STATE = "MoveState";

	[SerializeField] protected Animator anim;
	public GameObject ObjShadow;
	public Transform PositionCenter;
	protected CharacterName characterName;
	public float changedAnimationStartTime;

	/// <summary>
	/// Holds the child scales of each effect prefab, keyed by name, from its first spawn, before
	/// any rescale. It is shared by every character, as the pools are, so a character made later
	/// does not read an effect that another one has rescaled.
	/// </summary>
	protected static Dictionary<string, List<Vector3>> dicEffectOriginalScale = new Dictionary<string, List<Vector3>>();
	/// <summary>
	/// Effects stay listed after a timed despawn, so CancelActionEffect checks IsSpawned before
	/// returning one to the pool.
	/// </summary>
	protected List<GameObject> listPlayingEffect = new List<GameObject>();

	public virtual void Start()
	{
		changedAnimationStartTime = Time.realtimeSinceStartup;
	}

	protected virtual void OnStartAnimationEvent(){}

	public virtual void ChangeAnimation(int moveState)
	{
		// The integer is set before the trigger fires, so the transition sees the new state.
		anim.SetInteger(ANIM_PARAM_MOVE_STATE, moveState);
		anim.SetTrigger(ANIM_PARAM_STATE_TRIGGER);
	}

	public void CancelActionEffect()
	{
		// This also drops effects still waiting out their startDelay.
		StopAllCoroutines();
		// An inactive character returns here and leaves its list as it is.
		if(gameObject.activeSelf == false)
			return;

		int count = listPlayingEffect.Count;
		
		int[] disabledObjs = new int[count];
		int disabledObjCount = 0;

		// Every live entry is marked for removal, whether it was despawned or had already gone
		// back to the pool, so the list ends empty.
		for(int i = 0; i < listPlayingEffect.Count; ++i)
			if(listPlayingEffect[i])
			{
				disabledObjs[disabledObjCount++] = i;

				if(characterName == CharacterName.Gretel && PoolManager.IsEnablePoolCharacterEffectGretel && PoolManager.PoolGameCharacterEffectGretel.IsSpawned(listPlayingEffect[i].transform))
					PoolManager.PoolGameCharacterEffectGretel.Despawn(listPlayingEffect[i].transform);
				else if(characterName == CharacterName.Witch && PoolManager.IsEnablePoolCharacterEffectWitch && PoolManager.PoolGameCharacterEffectWitch.IsSpawned(listPlayingEffect[i].transform))
					PoolManager.PoolGameCharacterEffectWitch.Despawn(listPlayingEffect[i].transform);
			}
		
		for(int i = 0; i < disabledObjCount; ++i)
		{
			listPlayingEffect[disabledObjs[i]] = null;
		}

		// Unity's == null also matches destroyed objects, so those leave the list too.
		listPlayingEffect.RemoveAll(x => x == null);
	}

	public void PlayActionEffect(CharacterActionEffect effect)
	{
		StartCoroutine(waitPlayActionEffect(effect));
	}

	IEnumerator waitPlayActionEffect(CharacterActionEffect effect)
	{
		// A delay of zero or less spawns in the same frame.
		if(effect.startDelay > 0f) yield return new WaitForSeconds(effect.startDelay);
	
		GameObject obj = null;
		Transform t = null;
		
		// Any other character leaves without spawning anything.
		if(characterName == CharacterName.Gretel && PoolManager.IsEnablePoolCharacterEffectGretel)
		{
			t = PoolManager.PoolGameCharacterEffectGretel.Spawn(effect.PrefabEffect.name);
			if(t) obj = t.gameObject;
		}
		else if(characterName == CharacterName.Witch && PoolManager.IsEnablePoolCharacterEffectWitch)
		{
			t = PoolManager.PoolGameCharacterEffectWitch.Spawn(effect.PrefabEffect.name);
			if(t) obj = t.gameObject;
		}
		else
			yield break;

		// Only the first spawn of a name records scales; the array includes the root transform at
		// index 0.
		if(t != null && !dicEffectOriginalScale.ContainsKey(effect.PrefabEffect.name))
		{
			dicEffectOriginalScale.Add(effect.PrefabEffect.name, new List<Vector3>());
			
			Transform[] arr = t.GetComponentsInChildren<Transform>();
			for(int i = 0; i < arr.Length; ++i)
			{
				dicEffectOriginalScale[effect.PrefabEffect.name].Add(arr[i].localScale);
			}
		}

		if(obj != null)
		{
			if(effect.PositionNode)
			{
				// worldPositionStays false keeps the effect's local transform under the node.
				obj.transform.SetParent(effect.PositionNode.transform, false);
				obj.transform.localPosition = Vector3.zero;
			}
			else
			{
				obj.transform.position = this.transform.position;
			}

			// Each child's scale is character scale × recorded scale ÷ 250, e.g. a character at
			// 125 with a child at 1 gives 0.5.
			Vector3 vecOriginalScale =this.transform.localScale;
			Vector3 vecPrefabScale = new Vector3(250f, 250f, 250f);
			Vector3 vecFinalScale = Vector3.zero;

			Transform[] arr = t.GetComponentsInChildren<Transform>();
			for(int i = 0; i < arr.Length; ++i)
			{
				// Children past the recorded count keep their current scale.
				if(i < dicEffectOriginalScale[effect.PrefabEffect.name].Count)
				{
					vecFinalScale.x = (vecOriginalScale.x * dicEffectOriginalScale[effect.PrefabEffect.name][i].x )/ vecPrefabScale.x;
					vecFinalScale.y = (vecOriginalScale.y * dicEffectOriginalScale[effect.PrefabEffect.name][i].y )/ vecPrefabScale.y;
					vecFinalScale.z = (vecOriginalScale.z * dicEffectOriginalScale[effect.PrefabEffect.name][i].z )/ vecPrefabScale.z;
					arr[i].localScale = vecFinalScale;
				}
			}

			listPlayingEffect.Add(obj);

			// With a duration of zero the effect stays until CancelActionEffect.
			if(effect.duration > 0f)
			{
				if(characterName == CharacterName.Gretel)
					PoolManager.PoolGameCharacterEffectGretel.Despawn(obj.transform, effect.duration);
				else if(characterName == CharacterName.Witch)
					PoolManager.PoolGameCharacterEffectWitch.Despawn(obj.transform, effect.duration);
			}
		}
	}
}
