using System;

namespace SPdriver
{
    /// <summary>
    /// Names the running Windows version the way the callers compare it ("XP", "Vista", "7",
    /// "8", "10"), and the operating system's architecture.
    /// </summary>
    public class GetOsInfo
    {
        public string getOSLegacy()
        {
            OperatingSystem os = Environment.OSVersion;
            if (os.Platform != PlatformID.Win32NT)
            {
                return os.Platform.ToString();
            }
            Version v = os.Version;
            if (v.Major == 5)
            {
                return "XP";
            }
            if (v.Major == 6)
            {
                switch (v.Minor)
                {
                    case 0:
                        return "Vista";
                    case 1:
                        return "7";
                    default:
                        return "8";
                }
            }
            return v.Major.ToString();
        }

        public int getOSArchitectureLegacy()
        {
            return Environment.Is64BitOperatingSystem ? 64 : 32;
        }
    }
}
