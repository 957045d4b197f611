/*
 * Two global static flags named for network settings, both initially false.
 */
namespace GameStateManagement
{
    class DEFINES
    {
        public static bool SIMPLENETWORKSETTINGS = false;
        public static bool LOGDETAILEDNETWORKINFO = false;
    }
}
