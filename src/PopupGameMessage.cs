/// <summary>A message popup shown over the game; its kinds set their own texts in Start.</summary>
public class PopupGameMessage : PopupCombination
{
    public override void Start()
    {
        base.Start();
    }
}
