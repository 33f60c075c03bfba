// Stand-in for UnpatchSelf of the loader's own Harmony fork, which is not served: Lib.Harmony
// has no such member, so this hands on to its UnpatchAll for the instance's own id.
namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
    }
}
