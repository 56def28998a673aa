// Stand-in for Windows' WMI (System.Management), which Mono leaves unimplemented. It has only
// what UHID calls, and answers UHID's five queries from this machine's own data: the processor
// count and /proc/cpuinfo, DMI data under /sys/class/dmi/id where present, and the machine id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        readonly string query;

        public ManagementObjectSearcher(string scope, string query)
        {
            this.query = query;
        }

        /// <summary>
        /// One object for the class named after FROM; CIM_Card has none here.
        /// </summary>
        public List<ManagementObject> Get()
        {
            var result = new List<ManagementObject>();
            switch (query.Substring(query.LastIndexOf(' ') + 1))
            {
                case "Win32_Processor":
                    result.Add(new ManagementObject
                    {
                        ["NumberOfCores"] = Environment.ProcessorCount,
                        ["ProcessorId"] = CpuInfo("vendor_id") + CpuInfo("cpu family") + CpuInfo("model") + CpuInfo("stepping"),
                        ["Name"] = CpuInfo("model name")
                    });
                    break;
                case "Win32_BIOS":
                    result.Add(new ManagementObject { ["Manufacturer"] = Dmi("bios_vendor"), ["Name"] = Dmi("bios_version"), ["Version"] = Dmi("bios_date") });
                    break;
                case "Win32_BaseBoard":
                    result.Add(new ManagementObject { ["Product"] = Dmi("board_name") });
                    break;
                case "Win32_ComputerSystemProduct":
                    result.Add(new ManagementObject { ["UUID"] = Dmi("product_uuid") ?? ReadTrimmed("/etc/machine-id") ?? "" });
                    break;
            }
            return result;
        }

        static string CpuInfo(string key)
        {
            string line = File.Exists("/proc/cpuinfo") ? File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.Split(':')[0].Trim() == key) : null;
            return line?.Substring(line.IndexOf(':') + 1).Trim();
        }

        static string Dmi(string name) => ReadTrimmed(Path.Combine("/sys/class/dmi/id", name));

        static string ReadTrimmed(string file)
        {
            try { return File.Exists(file) ? File.ReadAllText(file).Trim() : null; }
            catch (UnauthorizedAccessException) { return null; }
        }
    }

    public class ManagementObject
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>
        /// A property the class does not have reads as null, which UHID appends as nothing.
        /// </summary>
        public object this[string propertyName]
        {
            get { return properties.TryGetValue(propertyName, out object value) ? value : null; }
            set { properties[propertyName] = value; }
        }
    }
}
