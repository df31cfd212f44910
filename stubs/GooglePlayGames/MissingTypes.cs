// Stand-in for the Google Play Games plugin: plain stand-ins for the types that the plugin's
// interfaces in src/GooglePlayGames name but src does not define. src uses them only as
// parameter types, so they carry no members.
namespace GooglePlayGames.BasicApi.Nearby
{
    public struct EndpointDetails
    {
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public struct SavedGameMetadataUpdate
    {
    }
}
