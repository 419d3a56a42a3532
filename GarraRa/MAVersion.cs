/*
 * Build and version constants, plus computed public version strings whose major number is shifted
 * by an offset that can be set. The const members are copied into calling code when it is
 * compiled, while the static readonly members and the properties are read at run time. Only the
 * computed properties change when the offset changes.
 */
using System;

namespace GarraRa
{
    public static class MAVersion
    {
        public const string
            BuildYear = "2015";
        public static readonly DateTime
            LocalBuildVersionDateTime = new DateTime(2015, 4, 7, 16, 52, 57);
        public const int
            LocalBuildVersion = 57413;
        public const string
            LocalBuildVersionStr = "57413";
        public const string
            GitVersionHash = "5253534f35c0fbb5f6128a924cc910625d8787ad";
        public const int
            GrandMA2MajorVersion = 3,
            GrandMA2MinorVersion = 1,
            GrandMA2StreamVersion = 52,
            GrandMA2UiVersion = 0,
            Dot2MajorVersionOffset = -2;
        /// <summary>
        /// Gives the same value as the const beta flag below, but read at run time.
        /// </summary>
        public static readonly bool
            GrandMA2IsBetaReadonly = true;
        public const bool
            GrandMA2IsBeta = true;
        public const string
            GrandMA2MajorVersionStr = "3",
            GrandMA2MinorVersionStr = "1",
            GrandMA2StreamVersionStr = "52",
            GrandMA2UiVersionStr = "0",
            AssemblyConfiguration = "Release",
            BuildVersionBaseDate = "2014-03-05",
            AssemblyVersion = "3.1.52.0",
            AssemblyFileVersion = "3.1.52.0",
            AssemblyProduct = "",
            AssemblyCompany = "Example Vendor Ltd",
            AssemblyTrademark = "",
            AssemblyCopyright = "Copyright © 2007-2015 Example Vendor Ltd",
            AssemblyDescription = "VHash: 5253534f35c0fbb5f6128a924cc910625d8787ad",

            GrandMA2StreamingVersion = "3.1.52",
            GrandMA2SoftwareVersion = "0",
            GrandMA2Version = AssemblyVersion;

        /// <summary>
        /// Only the major part is computed; the remaining parts are fixed text and are not built
        /// from the int constants.
        /// </summary>
        public static string GrandMA2StreamingVersionPublic
        {
            get
            {
                return GrandMA2MajorVersionPublic + ".1.52";
            }
        }

        public static string GrandMA2VersionPublic
        {
            get
            {
                return GrandMA2StreamingVersionPublic + ".0";
            }
        }

        /// <summary>
        /// With the default offset of 0 this equals the major constant, 3; after the offset setter
        /// below it is 3 + (-2) = 1, so the two properties above return 1.1.52 and 1.1.52.0.
        /// </summary>
        public static int GrandMA2MajorVersionPublic
        {
            get
            {
                return GrandMA2MajorVersion + PublicMajorVersionOffset;
            }
        }

        /// <summary>
        /// Changes only the computed properties; the const version strings keep their values.
        /// </summary>
        public static void SetDot2Offset()
        {
            PublicMajorVersionOffset = Dot2MajorVersionOffset;
        }

        /// <summary>
        /// Shared by all callers, and every later read of the public version properties uses its
        /// current value.
        /// </summary>
        public static int PublicMajorVersionOffset = 0;
    }
}
