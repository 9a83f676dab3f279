// FACEBOOK
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using lanvarex.ui;

namespace lanvarex
{
	/// <summary>
	/// Facebook login state comes from the SDK; friends and profile are cached in statics shared by
	/// all instances.
	/// </summary>
	public class FaceBookAccount : MonoBehaviour
	{
		public event SocialEventHandler OnSocialEvent;

		protected SocialManager SocialManager;

		public static bool IsLoggedIn
		{
			get { return FB.IsLoggedIn; }
		}

		public static bool IsInitialized
		{
			get { return FB.IsInitialized; }
		}

		/// <summary>
		/// Null until GetFriends finds at least one friend; an empty friend response leaves the
		/// previous lists in place.
		/// </summary>
		private static List<string> friendsList;
		public static List<string> FriendsList
		{
			get { return friendsList; }
		}

		private static List<FacebookFriend> facebookFriends;
		public static List<FacebookFriend> FaceBookFriends
		{
			get { return facebookFriends; }
		}

		private static FacebookMeResult me;
		public static FacebookMeResult Me
		{
			get { return me; }
		}

		public static string _AccessToken
		{
			get
			{
				// Throws if there is no current access token, so read this only while logged in.
				return AccessToken.CurrentAccessToken.TokenString;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FaceBookAccount"/> class.
		/// </summary>
		/// <param name='socialManager'>
		/// Social manager.
		/// </param>
		public FaceBookAccount(SocialManager socialManager)
		{
			SocialManager = socialManager;
		}

		private void Awake()
		{
			// Added by the engine, the component gets no manager from the constructor.
			if (SocialManager == null)
			{
				SocialManager = FindObjectOfType<SocialManager>();
			}
			Initialize();
		}

		private void Start()
		{
		}

		/// <summary>
		/// Initializes the Facebook settings.
		/// </summary>
		public void Initialize()
		{
			// check to make sure that FB hasn't been initialized already
			if (!FB.IsInitialized)
			{
				// Init completes asynchronously; InitCallback runs once the SDK is ready, or right
				// away when it already is.
				FB.Init(InitCallback);
			}
			else
			{
				InitCallback();
			}
		}

		/// <summary>
		/// Initialization Callback
		/// </summary>
		private void InitCallback()
		{
			if (FB.IsInitialized)
			{
				FB.ActivateApp();
				string loginPref = PlayerPrefs.GetString("LoginPref");
				// A stored "Guest" preference forces a logout so an old Facebook session does not
				// sign the player in again.
				if (loginPref == "Guest")
				{
					Logout();
				}
				if (FB.IsLoggedIn)
				{
					// A component that awakes with the SDK ready has no subscriber yet.
					OnSocialEvent?.Invoke(this, new SocialEventArgs { EventType = SocialEvent.FacebookLoginSuccess });
				}
			}
			else
			{
				Debug.Log("Failed to Initialize the Facebook SDK");
			}
			
			// Runs whether or not init succeeded, so the login UI is refreshed in both cases.
			this.SocialManager.UILoginStatus();
			
			Debug.Log("[RALRIRO] Is Session Valid? : " + FB.IsLoggedIn);
		}

		/// <summary>
		/// Logging into Facebook.
		/// </summary>
		public void Login()
		{
			Debug.Log("[RALRIRO] Logging into Facebook.");
			List<string> perms = new List<string>() { "user_friends" };
			// Only friend-list permission is requested; the result arrives in OnSessionOpened.
			FB.LogInWithReadPermissions(perms, this.OnSessionOpened);
		}
		
		/// <summary>
		/// Logging out of Facebook.
		/// </summary>
		public void Logout()
		{
			Debug.Log("[RALRIRO] Logging out of Facebook.");
			
			// Read before LogOut so the logout event fires once, when leaving a non-guest state,
			// and later calls stay silent.
			string loginPref = PlayerPrefs.GetString("LoginPref");
			
			FB.LogOut();
			if (loginPref != "Guest")
			{
				PlayerPrefs.SetString("LoginPref", "Guest");
				OnSocialEvent(this, new SocialEventArgs { EventType = SocialEvent.FacebookLogout });
			}
		}
		
		/// <summary>
		/// Gets the user's Facebook information.
		/// </summary>
		public void GetMeInformation()
		{
			FB.API("me?fields=id,name,first_name,last_name", HttpMethod.GET, (result) =>
			{
				// An error body (a network error, an expired token) holds no profile.
				if (result.Error != null)
				{
					Debug.Log("[RALRIRO] GetMeInformation error " + result.Error);
					return;
				}

				var response = result.RawResult;
				var dict = Facebook.MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;

				// Direct indexing throws if any of these fields is missing from the response, and
				// the "me" event is then never raised.
				string _name = (string)dict["name"];
				string _lastName = (string)dict["last_name"];
				string _firstName = (string)dict["first_name"];
				string _id = (string)dict["id"];

				me = new FacebookMeResult();
				me.FirstName = _firstName;
				me.LastName = _lastName;
				me.Name = _name;
				me.Id = _id;

				OnSocialEvent(this, new SocialEventArgs { EventType = SocialEvent.FacebookGotMe });
				
			}, null);
		}
		
		/// <summary>
		/// Gets the profile picture.
		/// </summary>
		public void GetProfilePicture(FacebookPicture fbPicture)
		{
			// The picture is applied only when the SDK returns a texture; otherwise the existing
			// texture is kept.
			FB.API(fbPicture.Id + "/picture?type=large", HttpMethod.GET, delegate(IGraphResult result)
			{
				if( result.Texture != null )
				{
					fbPicture.UITexture.mainTexture = result.Texture;
				}
			}, null);
		}
		
		/// <summary>
		/// Gets the friends.
		/// </summary>
		public void GetFriends()
		{
			Debug.Log("[ralriro] getting friends from FB.");
			
            FB.API("me/friends", HttpMethod.GET, result => {
				
				Debug.Log("[ralriro] got friends from FB.");
			
				// Check for errors
	            if (result.Error != null) {
					Debug.Log("[RALRIRO] GetFriends error " + result.Error);
					OnSocialEvent(this, new SocialEventArgs { EventType = SocialEvent.FacebookFriendError });
					return;
				}

				Debug.Log("[ralriro] got friends from FB  no error.");

				// Get friend list
	            var dict = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		        List<object> friendList = new List<object>();
				
		        // Throws if the response has no "data" entry; only the error field is checked
		        // above.
		        friendList = ( List<object> ) dict[ "data" ];
				
		        // Get List of Friends' App IDs
		        var _friendCount = friendList.Count;
		        
		        Debug.Log( "Found friends on FB, _friendCount ... " + _friendCount );
		
		        // Lists are rebuilt only when friends exist, replacing rather than appending to
		        // earlier results.
		        if( _friendCount > 0 )
		        {
					friendsList = new List<string>();
					facebookFriends = new List<FacebookFriend>();
					
					foreach( object friend in friendList )
					{
						// Missing keys become an empty string instead of throwing, so a friend
						// with no name still gets added.
						string friendId = getDataValueForKey( (Dictionary<string, object>)friend, "id" );
						string friendName = getDataValueForKey( (Dictionary<string, object>)friend, "name" );
						
						Debug.Log("[ralriro] friend list " + _friendCount + " " + friendId + " " + friendName);
						
						friendsList.Add( friendId );
						facebookFriends.Add(new FacebookFriend(friendId, friendName));
					}
					
					OnSocialEvent(this, new SocialEventArgs { EventType = SocialEvent.FacebookFriendSuccess });
		        }
				else
	            {
					OnSocialEvent(this, new SocialEventArgs { EventType = SocialEvent.FacebookFriendsNotFound });
	            }
			}, null);
		}
		
		/// <summary>
		/// Gets the string value from JSON friends dictionary.
		/// </summary>
		/// <returns>
		/// The data value for key.
		/// </returns>
		/// <param name='dict'>
		/// Dictionary.
		/// </param>
		/// <param name='key'>
		/// Key.
		/// </param>
		private string getDataValueForKey( Dictionary<string, object> dict, string key )
		{
			object value;
			
			if( dict.TryGetValue( key, out value ) )
				return ( string )value;
			
			return string.Empty;
			
		}
		
		/// <summary>
		/// Raises the session opened event.
		/// </summary>
		/// <param name='result'>
		/// Result.
		/// </param>
		public void OnSessionOpened( ILoginResult result )
		{
			// A cancelled or failed login raises no social event, just a log line.
			if( FB.IsLoggedIn )
			{
				AccessToken aToken = AccessToken.CurrentAccessToken;
				
				Debug.Log( aToken.UserId );
				foreach( string perm in aToken.Permissions )
				{
					Debug.Log( perm );
				}
				
				Debug.Log("[ralriro] Facebook Login Successful");
				OnSocialEvent(this, new SocialEventArgs { EventType = SocialEvent.FacebookLinkAccount });
			}
			else
			{
				Debug.Log("[ralriro] Facebook Login Failed");
			}
		}
		
		/// <summary>
		/// Raises the graph request completed event.
		/// </summary>
		/// <param name='result'>
		/// Result.
		/// </param>
		public void OnGraphRequestCompleted( object result )
		{
			Debug.Log( "OnGraphRequestCompleted" );
		}
		
		/// <summary>
		/// Raises the graph request failed event.
		/// </summary>
		/// <param name='result'>
		/// Result.
		/// </param>
		public void OnGraphRequestFailed( object result )
		{
			Debug.Log( "OnGraphRequestFailed" );
		}
	}
}
