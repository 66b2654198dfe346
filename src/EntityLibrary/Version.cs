/*
 * Holds fixed version numbers and joins them with dots into one string, which with these values is
 * 0.0.1.3833.
 */
using System;
using System.Net.Sockets;
using Peldevio;

namespace EntityLibrary
{
    public class Version
    {
        public const int VERSION_MAJOR = 0;
        public const int VERSION_MINOR = 0;
        public const int VERSION_REVISION = 1;
        public const int VERSION_BUILD = 3833;

        static public string GetVersion()
        {
            return string.Format("{0}.{1}.{2}.{3}", VERSION_MAJOR,VERSION_MINOR, VERSION_REVISION,VERSION_BUILD);
            
        }
    }
}
