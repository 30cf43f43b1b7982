using System;

namespace Ralrevex.CodeSiteLogging
{
    internal class Utility
    {
        private const string DispatcherExeName = "CSDispatcher.exe";

        /// <summary>
        /// The dispatcher program that StartDispatcher runs when no dispatcher window is found: the
        /// bare CSDispatcher.exe, found on the search path, so the result is never null or empty.
        /// </summary>
        public static string GetDispatcherFileName()
        {
            return DispatcherExeName;
        }

        private Utility() {}
    }
}
