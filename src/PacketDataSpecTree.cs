/*
 * Spec row for one tree, with open, grow, unlock and planting costs and types, an order, and
 * reward settings.
 */
using System;

[Serializable]
public class PacketDataSpecTree
{
    public int open_cost;
    public int grow_cost;
    public int grow_step;
    public int id;
    public int order;
    /// <summary>
    /// Reward fields come in numbered sets from 1 to 6 across the id, count and weight names, with
    /// one shared reward_probability.
    /// </summary>
    public int reward_count_1;
    public int reward_count_2;
    public int reward_count_3;
    public int reward_count_4;
    public int reward_count_5;
    public int reward_count_6;
    public int reward_id_1;
    public int reward_id_2;
    public int reward_id_3;
    public int reward_id_4;
    public int reward_id_5;
    public int reward_id_6;
    public int reward_probability;
    public int reward_weight_1;
    public int reward_weight_2;
    public int reward_weight_3;
    public int reward_weight_4;
    public int reward_weight_5;
    public int reward_weight_6;
    public int tree_code;
    public int tree_type;
    public int unlock_cost;
    public int unlock_type;
    public int planting_cost;
    public int planting_cost_type;
}
