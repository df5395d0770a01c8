// Stand-in for the Google Play services Android bindings (Com.Google.Android.Gms): the types that
// the game's event declarations (src/**/Event/Events.cs) name, as declarations only.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class PendingResult<R>
    {
    }

    public class GoogleApiClient
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
