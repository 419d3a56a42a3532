/*
 * Stand-in for the WMI classes of System.Management, which Mono does not implement. Only the members
 * DiskLocator calls, answering Win32_DiskDrive, Win32_DiskPartition and Win32_LogicalDisk from Linux's
 * block-device information: /sys/block (size, removable, ro, vendor, model, partitions) and
 * /proc/mounts. The environment variable GARRARA_WMI_ROOT moves the root of /sys, /proc and /dev
 * (default "/"), so a test can point it at a fixture tree.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace System.Management
{
    public class ManagementBaseObject
    {
        private Dictionary<string, object> m_properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// WMI property names are case-insensitive; an unknown name throws like WMI's "Not found".
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                object value;
                if (!m_properties.TryGetValue(propertyName, out value))
                    throw new ManagementException("Not found: " + propertyName);
                return value;
            }
            // The setter is internal here, so only BlockDevices fills values; System.Management's
            // indexer has a public setter.
            internal set { m_properties[propertyName] = value; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal Dictionary<string, List<ManagementObject>> Related = new Dictionary<string, List<ManagementObject>>();

        /// <summary>
        /// Answers only from the Related lists that Disks fills, with an empty collection for any
        /// other class, whereas System.Management runs a WMI associators query.
        /// </summary>
        public ManagementObjectCollection GetRelated(string relatedClass)
        {
            List<ManagementObject> items;
            Related.TryGetValue(relatedClass, out items);
            return new ManagementObjectCollection(items ?? new List<ManagementObject>());
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private List<ManagementObject> m_items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            m_items = items;
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        /// <summary>
        /// Does nothing here; the System.Management collection releases its WMI objects on Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementClass : IDisposable
    {
        private string m_path;

        public ManagementClass(string path)
        {
            m_path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            // Only Win32_DiskDrive is answered and any other class throws, whereas WMI returns the
            // instances of any class it knows.
            if (m_path != "Win32_DiskDrive")
                throw new ManagementException("Invalid class: " + m_path);
            return new ManagementObjectCollection(BlockDevices.Disks());
        }

        public void Dispose()
        {
        }
    }

    internal static class BlockDevices
    {
        [DllImport("libc")]
        private static extern IntPtr realpath(string path, IntPtr resolved);

        [DllImport("libc")]
        private static extern void free(IntPtr pointer);

        private static string Root
        {
            get { return Environment.GetEnvironmentVariable("GARRARA_WMI_ROOT") ?? "/"; }
        }

        private static string Read(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
        }

        private static string RealPath(string path)
        {
            IntPtr resolved = realpath(path, IntPtr.Zero);
            if (resolved == IntPtr.Zero)
                return path;
            string result = Marshal.PtrToStringAnsi(resolved);
            free(resolved);
            return result;
        }

        internal static List<ManagementObject> Disks()
        {
            var disks = new List<ManagementObject>();
            var blockDir = new DirectoryInfo(Path.Combine(Root, "sys", "block"));
            if (!blockDir.Exists)
                return disks;
            string[] mounts = File.Exists(Path.Combine(Root, "proc", "mounts"))
                ? File.ReadAllLines(Path.Combine(Root, "proc", "mounts")) : new string[0];

            foreach (var dir in blockDir.GetDirectories().OrderBy(d => d.Name))
            {
                ulong sectors;
                if (!ulong.TryParse(Read(Path.Combine(dir.FullName, "size")), out sectors) || sectors == 0)
                    continue;
                bool removable = Read(Path.Combine(dir.FullName, "removable")) == "1";
                string caption = (Read(Path.Combine(dir.FullName, "device", "vendor")) + " " + Read(Path.Combine(dir.FullName, "device", "model"))).Trim();

                var capabilities = new List<ushort> { 3 };
                if (Read(Path.Combine(dir.FullName, "ro")) != "1")
                    capabilities.Add(4);
                if (removable)
                    capabilities.Add(7);

                var disk = new ManagementObject();
                disk["DeviceID"] = Path.Combine(Root, "dev", dir.Name);
                disk["InterfaceType"] = RealPath(dir.FullName).Contains("/usb") ? "USB" : "SCSI";
                disk["Caption"] = caption.Length > 0 ? caption : dir.Name;
                disk["Size"] = sectors * 512;
                disk["Capabilities"] = capabilities.ToArray();

                var partitions = new List<ManagementObject>();
                foreach (var part in dir.GetDirectories().Where(d => File.Exists(Path.Combine(d.FullName, "partition"))).OrderBy(d => d.Name))
                {
                    var partition = new ManagementObject();
                    partition["DeviceID"] = Path.Combine(Root, "dev", part.Name);
                    partition["Name"] = part.Name;
                    var logicalDisks = new List<ManagementObject>();
                    foreach (var mount in mounts.Select(l => l.Split(' ')).Where(f => f.Length > 1 && f[0] == "/dev/" + part.Name))
                    {
                        var logicalDisk = new ManagementObject();
                        logicalDisk["Name"] = mount[1].Replace("\\040", " ");
                        logicalDisk["DriveType"] = removable ? 2u : 3u;
                        logicalDisks.Add(logicalDisk);
                    }
                    partition.Related["Win32_LogicalDisk"] = logicalDisks;
                    partitions.Add(partition);
                }
                disk.Related["Win32_DiskPartition"] = partitions;
                disks.Add(disk);
            }
            return disks;
        }
    }
}
