/// <summary>
/// A friend of the player on the social network: the social uid, the name and the photo's address.
/// </summary>
[System.Serializable]
public class FacebookFriendData
{
    public string uid = string.Empty;
    public string aka = string.Empty;
    public string photoLink = string.Empty;
}
