/*
 * Push action inputs: friend to invite and notification text.
 */
namespace lanvarex
{
	public class PushParams : StartGameParams
	{
		public PushParams()
		{
			
		}
		
		public lanvarex.ui.FacebookFriendValue FacebookFriendValue { get; set; }
		
		public string Message { get; set; }
	}
}
