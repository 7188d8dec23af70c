/*
 * The game's version, read from the game assembly's version that its build file sets.
 */
using System;

namespace TORVEVIK.UnityToolkit {
    public static class VersionUtils {
        public class VersionData {
            private readonly Version version;

            public VersionData(Version version) {
                this.version = version;
            }

            /// <summary>
            /// For example, version 1.2.0.7 gives "v1.2.0 (build 7)".
            /// </summary>
            public string GetVersionLongName() {
                return $"v{version.Major}.{version.Minor}.{version.Build} (build {version.Revision})";
            }
        }

        public static VersionData GetVersionData() {
            return new VersionData(typeof(VersionUtils).Assembly.GetName().Version);
        }
    }
}
