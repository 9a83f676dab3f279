/*
 * Carries the Facebook picture request for the social manager's FacebookPicture action.
 */
using lanvarex.ui;
namespace lanvarex
{
    public class SocialParams : ActionParamsBase
    {
        public SocialParams() { }
        public FacebookPicture FacebookPicture { get; set; }
    }
}
