#pragma warning disable 1591 // // Missing XML comment for publicly visible type or member.

internal class ThisAssembly
{
    /// <summary>
    /// Provides access to Git-related information.
    /// </summary>
    public class Git
    {
        public class BaseVersion
        {
            /// <summary>
            /// Version parts are strings, so callers must parse them before comparing numerically.
            /// </summary>
            public const string Major = "5";
            public const string Minor = "0";
            public const string Patch = "0";
        }

        public class SemVer
        {
            public const string Major = "5";
            public const string Minor = "0";
            /// <summary>
            /// Matches Commits ("786"), while BaseVersion.Patch stays "0".
            /// </summary>
            public const string Patch = "786";
            public const string Label = "";
            public const string DashLabel = "";
            public const string Source = "File";
        }
        public const bool IsDirty = false;
        /// <summary>
        /// Text form of IsDirty; keep both in agreement.
        /// </summary>
        public const string IsDirtyString = "false";
        public const string Branch = "release-5.0.0-sr6";
        public const string Commit = "7958ff904";
        /// <summary>
        /// Commit is this Sha's first nine characters.
        /// </summary>
        public const string Sha = "7958ff904a0ca058fb9c76915aaeb4f6c7ef9a54";
        public const string Commits = "786";
        public const string Tag = "release-5.0.0-sr6";
        public const string BaseTag = "release-5.0.0-sr6";
    }
}
#pragma warning restore 1591
