/*
 * Reads the linker timestamp from the running assembly's PE header and returns it converted to the
 * given time zone, local by default.
 */
using System;
using System.IO;
using System.Reflection;

namespace SYVODEX.Residente.Win.Tools
{
    public static class VersionInfo
    {

        public static DateTime GetBuildTime(TimeZoneInfo target = null)
        {
            var filePath = Assembly.GetExecutingAssembly().Location;
            const int c_PeHeaderOffset = 60;
            const int c_LinkerTimestampOffset = 8;

            var buffer = new byte[2048];

            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                stream.Read(buffer, 0, 2048);

            // Byte 60 of the DOS header holds the PE header's offset, and the timestamp sits 8
            // bytes past it as seconds since 1970 UTC. Only the first 2048 bytes of the file are
            // read.
            var offset = BitConverter.ToInt32(buffer, c_PeHeaderOffset);
            var secondsSince1970 = BitConverter.ToInt32(buffer, offset + c_LinkerTimestampOffset);
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            var linkTimeUtc = epoch.AddSeconds(secondsSince1970);

            var tz = target ?? TimeZoneInfo.Local;
            var localTime = TimeZoneInfo.ConvertTimeFromUtc(linkTimeUtc, tz);

            return localTime;
        }

    }
}
