/*
 * Holds a Facebook user's full name, first name, last name and ID as plain strings.
 */
namespace lanvarex.ui
{
    public class FacebookMeResult
    {
        public string Name { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Id { get; set; }
    }
}
