namespace lanvarex
{
    /// <summary>
    /// One entry of the player's Facebook friend list, as me/friends returns it.
    /// </summary>
    public class FacebookFriend
    {
        string id;
        string name;

        public FacebookFriend(string id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public string Id
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
        }
    }
}
