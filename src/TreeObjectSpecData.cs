/// <summary>
/// Builds one tree's spec by filtering the flat packet rows on its tree code. The grow_step 0 row
/// supplies the planting cost, unlock and list-order values. Each row with a positive grow_step
/// becomes a TreeObjectSpecSubData at index grow_step - 1. The static MinPlantCost starts at 1000,
/// is shared by all instances and is only ever lowered, so it holds the smallest step-0 planting
/// cost across every tree built so far.
/// </summary>
public class TreeObjectSpecData
{
    public static readonly int MaxRewardCount = 6; //보상아이템 최대합계
    public static int MinPlantCost = 1000;
    public int ListViewOrder;
    public int MaxGrowStep; //grow_step 의 최대값
    public int PlantingCostTypeByItemIndex; //planting_cost_type	식재비용 타입
    public int PlantingCostValue; //식재 비용 
    public TreeObjectSpecSubData[] StepDatas; //grow_step에 해당하는 subdata
    public int TreeCode; //tree_code
    public int UnlockCostValue;
    public PopupTreeList.UnlockType UnlockStatusType;

    public TreeObjectSpecData(int treeCode, PacketDataSpecTree[] data)
    {
        TreeCode = treeCode;
        MaxGrowStep = 0;
        foreach (PacketDataSpecTree element in data)
            if (element.tree_code == treeCode)
            {
                // Tracks the largest grow_step among this tree's rows; it stays 0 if no row
                // matches.
                if (element.grow_step > MaxGrowStep)
                    MaxGrowStep = element.grow_step;

                if (element.grow_step == 0)
                {
                    PlantingCostValue = element.planting_cost;
                    if (element.planting_cost < MinPlantCost)
                        MinPlantCost = element.planting_cost;

                    PlantingCostTypeByItemIndex = element.planting_cost_type;
                    ListViewOrder = element.order;
                    UnlockCostValue = element.unlock_cost;

                    // An Item-unlock tree already in the player's unlock list is reported as
                    // Unlocked; otherwise the raw unlock_type is cast to the enum as is.
                    if (element.unlock_type == (int) PopupTreeList.UnlockType.Item &&
                        MonoSingleton<PlayerDataManager>.Instance.UnlockTreeList.Contains(element.tree_code))
                        UnlockStatusType = PopupTreeList.UnlockType.Unlocked;
                    else
                        UnlockStatusType = (PopupTreeList.UnlockType) element.unlock_type;
                }
            }

        MaxGrowStep++;

        // With rows for steps 0 to 3, MaxGrowStep is 3 and then 4 after the increment, while step
        // rows 1 to 3 land in slots 0 to 2. Any slot with no matching row stays null.
        StepDatas = new TreeObjectSpecSubData[MaxGrowStep];
        // This second pass must follow the first, because the array size depends on the largest
        // step found there.
        foreach (PacketDataSpecTree element in data)
            if (element.tree_code == treeCode && element.grow_step > 0)
                StepDatas[element.grow_step - 1] = new TreeObjectSpecSubData(element);
    }
}
