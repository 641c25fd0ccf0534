/*
 * Builds a scrollable list of tree entries from the server tree table, ordered by ListViewOrder,
 * cloning either a coming-soon template or an item template for each entry. Init must be called to
 * fill the list, and it runs only once per popup instance. The templates stay hidden, and the
 * clones are placed beside them under the same parent and kept in listItems. Opening and closing
 * the popup toggle the star candy currency layer on the current scene, which must be a
 * SceneGretelsTree.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupTreeList : Popup {

	public enum UnlockType
	{
		CommingSoon		= 0,
		Unlocked		= 1,
		LockedByBuyStarCandy	= 2,
		Item	= 3,
	}

	public ItemsTreeList ObjBaseItem;
	public GameObject ObjCommingsoonItem;
	public ScrollRect ItemScroll;

	public List<GameObject>	listItems = new List<GameObject>();

	bool isJustDictionary 	= false;
	bool isDataLoaded		= false; // init flag

	public override void Start()
	{
		base.Start();

		if(UIManager.IsNotchScreen())
		{
		}
	}

	public void Init( bool isDictionary )
	{
		// Later calls return at once, so the list is never built twice, even with a different
		// isDictionary.
		if(isDataLoaded) {
			return;
		}
		isDataLoaded = true;
		isJustDictionary	= isDictionary;

		ObjCommingsoonItem.SetActive( false );
		ObjBaseItem.gameObject.SetActive( false );

		List<TreeObjectSpecData> createList = new List<TreeObjectSpecData>( MonoSingleton<ServerDataTable>.Instance.m_dicTableTree.Values );

		// Sorts ascending by ListViewOrder. List.Sort is not stable, so entries with equal order
		// may come out in any order.
		createList.Sort((x, y) =>
		{
			return x.ListViewOrder.CompareTo(y.ListViewOrder);
		});

		for( int i = 0; i < createList.Count; i ++ )
		{
			GameObject newItemObj = null;
			// Entries with UnlockType 0 get the plain coming-soon clone and no item data; every
			// other type gets an ItemsTreeList set up with its code and status.
			if( createList[ i ].UnlockStatusType == UnlockType.CommingSoon )
			{
				newItemObj = Instantiate(ObjCommingsoonItem.gameObject);
				// Passing false keeps the template's local layout values rather than preserving
				// the world position.
				newItemObj.transform.SetParent( ObjBaseItem.transform.parent, false);
				newItemObj.SetActive( true );
			}
			else
			{
				newItemObj = Instantiate(ObjBaseItem.gameObject);
				newItemObj.transform.SetParent( ObjBaseItem.transform.parent, false);
				newItemObj.SetActive( true );

				newItemObj.GetComponent<ItemsTreeList>().SetItem( createList[ i ].TreeCode, createList[ i ].UnlockStatusType, isDictionary);
			}

			listItems.Add( newItemObj );
		}

		StartCoroutine( StopScroll() );
	}

	public IEnumerator StopScroll()
	{
		// Waits one frame before zeroing the scroll velocity, which stops any motion left over
		// from the frame in which the list was built.
		yield return null;
		ItemScroll.velocity = new Vector2(0, 0);
	}

	public override void OnEnable()
	{
		base.OnEnable();

		SceneGretelsTree currentScene		= MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGretelsTree;
		currentScene.SetStarCandyCurrencyMenuLayer( true );
	}

	public override void OnEventClose()
	{
		SceneGretelsTree currentScene		= MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGretelsTree;
		currentScene.SetStarCandyCurrencyMenuLayer( false );

		base.OnEventClose();
	}
}
