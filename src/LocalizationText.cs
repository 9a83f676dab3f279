/*
 * Maps fixed keys to English display strings for sign-in, Facebook friends, invites and
 * game-server connection and room messages; a lookup never throws, falling back to the key itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace lanvarex
{
    /// <summary>
    /// The texts the game shows by key. Keys marked {0} are used with string.Format.
    /// </summary>
    public static class LocalizationText
    {
        /// <summary>
        /// Lookups use the default case-sensitive string comparer, so "signin" finds nothing and
        /// comes back unchanged.
        /// </summary>
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { "SignIn", "Sign In" },
            { "NotLoggedIn", "Not logged in" },
            { "FacebookLoginFailed", "Facebook login failed." },
            { "FacebookFriendError", "Could not load your Facebook friends." },
            { "NoFacebookFriendsWithAppInstalled", "None of your Facebook friends play yet." },
            { "PlayFabLoginSuccess", "Logged in to game services." },
            { "PlayFabFacebookError", "Could not log in to game services with Facebook." },
            { "PlayFabFacebookFriendError", "Could not find your Facebook friends on game services." },
            { "SendNotificationError", "The invite could not be sent." },
            { "WaitingOnOpponent", "Waiting on {0}..." },
            { "PhotonConnecting", "Connecting to the game server..." },
            { "PhotonConnectError", "Could not connect to the game server ({0})." },
            { "PhotonConnectSuccess", "Connected to the game server." },
            { "PhotonJoiningRoom", "Joining a game..." },
            { "PhotonCreatingRoom", "Creating a game..." },
            { "PhotonJoinedRoomWithPlayer", "Opponent found!" },
            { "PhotonSuccessfullyCreatedRoom", "Waiting for {0} to join." },
            { "PhotonSuccessfullyJoinedRoom", "Waiting for an opponent..." },
            { "PhotonRemotePlayerJoinedRoom", "Your opponent has joined!" },
            { "PhotonRemotePlayerLeftRoom", "{0} has left the game." },
            { "PhotonFailedToJoinInvitationRoom", "Could not join the friend game for {0}." }
        };

        /// <summary>
        /// An unknown key is logged and comes back as the text itself.
        /// </summary>
        public static string GetText(string key)
        {
            string text;
            // The null check has to come first because Dictionary throws on a null key; a null key
            // instead falls through, is logged and comes back as null.
            if (key != null && texts.TryGetValue(key, out text))
            {
                return text;
            }
            Debug.Log("[ralriro] LocalizationText: no text for " + key);
            // Texts are returned unformatted, so the caller fills {0}; WaitingOnOpponent formatted
            // with "Player 2" reads "Waiting on Player 2...".
            return key;
        }
    }
}
