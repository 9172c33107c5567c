// Stand-in for Steamworks.NET (the C# wrapper of Valve's Steam API), holding only the members that
// src/PurchaseCheck/SteamPurchaseConfirmation.cs calls. Steam is never running here: this is a purchase
// check, so SteamAPI.Init() always refuses (returns false) and nothing can make it succeed.
using System.Text;

namespace Steamworks
{
    /// <summary>A Steam application id.</summary>
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public static explicit operator AppId_t(uint value)
        {
            return new AppId_t(value);
        }

        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }

    /// <summary>The callback Steam sends its warning messages to.</summary>
    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

    public static class SteamAPI
    {
        /// <summary>False: the game never needs to be relaunched through Steam here.</summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            return false;
        }

        /// <summary>Always false: no Steam client is running, so the purchase cannot be confirmed.</summary>
        public static bool Init()
        {
            return false;
        }

        public static void RunCallbacks()
        {
        }

        public static void Shutdown()
        {
        }
    }

    public static class SteamClient
    {
        /// <summary>Accepted and ignored: a Steam that is not running sends no warnings.</summary>
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
        {
        }
    }

    public static class Packsize
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class DllCheck
    {
        public static bool Test()
        {
            return true;
        }
    }
}
