// Stand-in for the console's gamer services (Microsoft.Xna.Framework.GamerServices), which
// MonoGame lacks: one local profile, never signed in to LIVE.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPresenceMode
    {
        StartMenu,
        InTitleIntro
    }

    public enum MessageBoxIcon
    {
        Alert,
        Warning
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public class GamerPrivileges
    {
        /// <summary>
        /// Always false in this stub; XNA reads it from the account's privileges.
        /// </summary>
        public bool AllowPurchaseContent { get; }
    }

    public class GameDefaults
    {
        public bool InvertYAxis { get; }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public abstract class Gamer
    {
        public string Gamertag { get; protected set; }

        public static List<SignedInGamer> SignedInGamers { get; } = new List<SignedInGamer>();
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
        {
            Gamertag = gamertag;
            PlayerIndex = playerIndex;
        }

        public static event EventHandler<SignedInEventArgs> SignedIn;

        public PlayerIndex PlayerIndex { get; private set; }
        /// <summary>
        /// Always false in this stub; in XNA it tells whether the profile is signed in to LIVE.
        /// </summary>
        public bool IsSignedInToLive { get; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
        public GameDefaults GameDefaults { get; } = new GameDefaults();
        public GamerPresence Presence { get; } = new GamerPresence();

        internal static void RaiseSignedIn(SignedInGamer gamer)
        {
            SignedIn?.Invoke(null, new SignedInEventArgs(gamer));
        }
    }
}
