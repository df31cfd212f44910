/*
 * Reports ads as unavailable: Init does nothing, IsSupported and IsAdPlaying return false, and
 * ShowAd returns a promise already resolved with ShowResult.Failed.
 */
using System;
using RSG;

namespace drataVio.core
{
    public static class UnityAdsHelper
    {
        public static void Init()
        {
        }

        public static Boolean IsSupported()
        {
            return false;
        }

        public static Boolean IsAdPlaying()
        {
            return false;
        }

        public static IPromise<ShowResult> ShowAd()
        {
            return Promise<ShowResult>.Resolved(ShowResult.Failed);
        }
    }
}
