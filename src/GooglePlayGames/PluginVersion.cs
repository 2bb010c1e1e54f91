namespace GooglePlayGames
{
    /// <summary>
    /// These are compile-time constants, so they are copied into each assembly that reads them, and
    /// changing one needs those assemblies rebuilt. VersionInt is the value meant for numeric
    /// comparison. VersionString and the key strings are labels for display and tracking only.
    /// MinGmsCoreVersionCode is compared against the installed services version code.
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// Version key (for tracking purpose only).
        /// </summary>
        public const string VersionKeyCPP = "00911";
        /// <summary>
        /// Version key (for tracking purpose only).
        /// </summary>
        public const string VersionKeyU5 = "00915";
        /// <summary>
        /// Version key (for tracking purpose only).
        /// </summary>
        public const string VersionKey27Patch = "00927a";
        /// <summary>
        /// Version key (for tracking purpose only).
        /// </summary>
        public const string VersionKeyJarResolver = "00928";
        /// <summary>
        /// Version key (for tracking purpose only).
        /// </summary>
        public const string VersionKeyNativeCRM = "00930";
        /// <summary>
        /// Version key (for tracking purpose only).
        /// </summary>
        public const string VersionKeyJNIStats = "00934";
        /// <summary>
        /// Version key (for tracking purpose only).
        /// </summary>
        public const string VersionKeyJarResolverDLL = "00935";
#pragma warning restore 1591

        /// <summary>
        /// Integer version (used for comparison).
        /// </summary>
        public const int VersionInt = 2358;

        /// <summary>
        /// "Public"-facing version string.
        /// </summary>
        public const string VersionString = "0.9.36";

        /// <summary>
        /// Version key (for tracking purpose only).
        /// </summary>
        public const string VersionKey = "00936";

        /// <summary>
        /// The minimum version code for gms core as stipulated by play games.
        /// </summary>
        public const int MinGmsCoreVersionCode = 8487000;

        /// <summary>
        /// The required version of play services as a constraint to gradle nuget integration. 
        /// </summary>
        public const string PlayServicesVersionConstraint = "9+";
    }
}
