namespace lanvarex
{
    /// <summary>
    /// One entry of the player's Facebook friend list, as me/friends returns it: a FacebookPlayer's
    /// id and name.
    /// </summary>
    public class FacebookFriend : FacebookPlayer
    {
        public FacebookFriend(string id, string name) : base(id, name)
        {
        }
    }
}
