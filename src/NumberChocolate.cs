/*
 * A numbered chocolate block that stays fixed in its slot, accepts the hammer and candy pack
 * boosters but not the candy crane, and does nothing when crushed.
 */
using UnityEngine;

public class NumberChocolate : BlockInterface {
	public int colorID = 4;
	public int inOrder;
	public SpriteRenderer spriteRenderer;

	public Sprite[] activeBlockSprites = new Sprite[54];// 6color * 9NumberBlock
	public Sprite[] deactiveBlockSprites = new Sprite[9];

	public void Initialize(int id, int inOrder)
	{
		// Runs the override first, which turns off its slot's gravity, then stores the colour and
		// order.
		Initialize ();
		colorID = id;
		this.inOrder = inOrder;
	}
	
	public override void Awake()
	{
		base.Awake ();
		
		blockType = (IBlockType)((int)IBlockType.NumberChocoOne + colorID);
	}

	public override void Start()
	{
		base.Start ();
		// Each colour owns nine consecutive sprites, so colorID 2 with inOrder 3 picks index 2*9+2
		// = 20; inOrder must be 1 to 9.
		spriteRenderer.sprite = activeBlockSprites [colorID * 9 + (inOrder - 1)];
	}

	#region BlockInterface implementation

	public override bool EnableBoosterHammer {
		get {
			return true;
		}
	}
	
	public override bool EnableBoosterCandyCrane {
		get {
			return false;
		}
	}
	
	public override bool EnableBoosterCandyPack {
		get {
			return true;
		}
	}

	public override void Initialize ()
	{
		// Turns gravity off on the slot this block occupies.
		slot.gravity = false;
	}
	
	public override void BlockCrush(int fromCrushId = -1)
	{		
	}
	
	public override bool CanBeCrushedByNearSlot()
	{
		return true;
	}
	#endregion
}
