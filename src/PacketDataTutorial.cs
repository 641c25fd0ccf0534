/// <summary>
/// Tutorial spec row with integer ids and type, an item id and count, a key string, and a resource
/// file name.
/// </summary>
[System.Serializable]
public class PacketDataTutorial
{
    public int character_id;
    public int gid;
    public int item_cnt;
    public int item_id;
    public string key_string;
    public int pop_id;
    public string resource_file_m;
    public int t_type;
    public int tid;
    public int use;
}
