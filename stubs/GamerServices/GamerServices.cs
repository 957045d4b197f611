// Stand-in for XNA Game Studio 3.1 gamer services (Microsoft.Xna.Framework.GamerServices), written for this
// project. There is no Xbox LIVE here: GamerServicesComponent signs in one local profile on controller One,
// not signed in to LIVE, with the machine's user name as gamertag and a valid avatar made once. The title is
// unpaid: Guide.IsTrialMode answers true, and only a test's own call may change that answer.
// Guide.ShowMarketplace grants nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum NotificationPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        CenterLeft,
        Center,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
    }

    public class GamerPrivileges
    {
        public bool AllowOnlineSessions { get { return false; } }
    }

    public class SignedInGamer
    {
        internal SignedInGamer(PlayerIndex playerIndex, string szGamertag)
        {
            PlayerIndex = playerIndex;
            Gamertag = szGamertag;
            Privileges = new GamerPrivileges();
            Avatar = AvatarDescription.CreateRandom();
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public string Gamertag { get; private set; }
        public bool IsSignedInToLive { get { return false; } }
        public GamerPrivileges Privileges { get; private set; }
        public AvatarDescription Avatar { get; private set; }

        static readonly List<SignedInGamer> s_Gamers = new List<SignedInGamer>();
        static readonly SignedInGamerCollection s_SignedInGamers = new SignedInGamerCollection(s_Gamers);

        public static SignedInGamerCollection SignedInGamers { get { return s_SignedInGamers; } }

        internal static void SignIn(PlayerIndex playerIndex, string szGamertag)
        {
            if (!s_Gamers.Exists(gamer => gamer.PlayerIndex == playerIndex))
                s_Gamers.Add(new SignedInGamer(playerIndex, szGamertag));
        }
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> gamers) : base(gamers) { }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }

        public override void Initialize()
        {
            SignedInGamer.SignIn(PlayerIndex.One, Environment.UserName);
        }
    }

    public static class Guide
    {
        // the answer of the license: unpaid. Only a test's own call sets it otherwise.
        internal static bool s_bTrialAnswer = true;

        public static bool IsTrialMode { get { return s_bTrialAnswer || SimulateTrialMode; } }
        public static bool SimulateTrialMode { get; set; }
        public static bool IsVisible { get { return false; } }
        public static NotificationPosition NotificationPosition { get; set; }

        public static void ShowMarketplace(PlayerIndex player) { }

        // the one storage device of this machine is chosen at once
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            StorageDeviceResult result = new StorageDeviceResult(state);
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((StorageDeviceResult)result).Device;
        }

        class StorageDeviceResult : IAsyncResult
        {
            internal StorageDeviceResult(object state)
            {
                AsyncState = state;
                Device = new StorageDevice();
            }

            internal StorageDevice Device { get; private set; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
