/*
 * Holds a read-only id and name for a Facebook player, both set once by the constructor.
 */
namespace lanvarex
{
    public class FacebookPlayer
    {
        string id;
        string name;

        public FacebookPlayer(string id, string name)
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
