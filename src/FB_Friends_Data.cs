/// <summary>A Facebook friend as the Graph API lists it.</summary>
[System.Serializable]
public class FB_Friends_Data
{
    [System.Serializable]
    public class PictureData
    {
        public string url;
    }

    [System.Serializable]
    public class Picture
    {
        public PictureData data;
    }

    public string id;
    public string name;
    public string first_name;
    public Picture picture;
}
