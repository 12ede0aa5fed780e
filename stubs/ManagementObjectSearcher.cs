// Stands in for System.Management's ManagementObjectSearcher (WMI), whose Get() throws
// NotImplementedException on Mono. It answers the one query asked, "SELECT * FROM
// Win32_LogicalDisk", with the mounted file systems of /proc/mounts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace SPdriver
{
    public class ManagementObjectSearcher
    {
        public ManagementObjectSearcher(string queryString)
        {
        }

        /// <summary>
        /// One disk per mount: Caption is the mount point, VolumeName the name of its folder (a
        /// labelled volume is mounted at /media/&lt;user&gt;/&lt;label&gt;).
        /// </summary>
        public List<ManagementObject> Get()
        {
            List<ManagementObject> disks = new List<ManagementObject>();
            foreach (string line in File.ReadAllLines("/proc/mounts"))
            {
                // Fields are device, mount point, type...; a space in the mount point reads \040.
                string mountPoint = Regex.Replace(line.Split(' ')[1], @"\\([0-7]{3})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 8)).ToString());
                ManagementObject disk = new ManagementObject();
                disk["Caption"] = mountPoint;
                disk["VolumeName"] = Path.GetFileName(mountPoint);
                disks.Add(disk);
            }
            return disks;
        }
    }
}
