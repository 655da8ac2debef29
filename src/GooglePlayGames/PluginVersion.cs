namespace GooglePlayGames
{
    /// <summary>
    /// Holds constants describing this plugin's version number and the minimum required
    /// version of the GmsCore dependency.
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// The current version of the plugin. This must be updated for each release.
        ///
        /// <para>See https://github.com/playgameservices/play-games-plugin-for-unity/wiki/VersionNumbering </para>
        /// </summary>
        public const int VersionInt = 2306;

        /// <summary>
        /// A human-readable string for the current version of the plugin in W.X.Y.Z form. This
        /// must be kept in-sync with the VersionInt above.
        /// </summary>
        public const string VersionString = "0.9.02";

        /// <summary>
        /// The minimum GmsCore version required by this version of the plugin. Client code should
        /// ensure that it does not load this version of the plugin with earlier versions of GmsCore as this
        /// can result in hard-to-reproduce runtime crashes.
        /// </summary>
        public const long MinGmsCoreVersionCode = 4452000;

        /// <summary>
        /// Initializes a new instance of the <see cref="GooglePlayGames.PluginVersion"/> class.
        /// </summary>
        public PluginVersion()
        {
        }
    }
}
