// Stand-in for WMI (System.Management), which is a Windows service: it serves the Win32_PnPEntity
// entities listed in the tab-separated text file whose path is in the environment variable
// PNP_ENTITIES. The file's first line names the properties (for example Description, DeviceID,
// Caption), then each line is one entity; an empty field is a property the entity lacks. With no
// variable or no file there are no entities. Only the members that FTDIPortUtils calls are here.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        /// <summary>
        /// Runs a "SELECT * FROM class" query; only the class Win32_PnPEntity has entities.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            var entities = new List<ManagementBaseObject>();
            int from = queryString.LastIndexOf(" FROM ", StringComparison.OrdinalIgnoreCase);
            string className = queryString.Substring(from + " FROM ".Length).Trim();
            string file = Environment.GetEnvironmentVariable("PNP_ENTITIES");
            if (!className.Equals("Win32_PnPEntity", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(file) || !File.Exists(file))
                return new ManagementObjectCollection(entities);

            string[] lines = File.ReadAllLines(file);
            string[] names = lines.Length > 0 ? lines[0].Split('\t') : new string[0];
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Length == 0)
                    continue;
                string[] fields = lines[i].Split('\t');
                var properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int n = 0; n < names.Length && n < fields.Length; n++)
                {
                    if (fields[n].Length > 0)
                        properties[names[n]] = fields[n];
                }
                entities.Add(new ManagementBaseObject(properties));
            }
            return new ManagementObjectCollection(entities);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementBaseObject> entities;

        internal ManagementObjectCollection(List<ManagementBaseObject> entities)
        {
            this.entities = entities;
        }

        public IEnumerator GetEnumerator()
        {
            return entities.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// The property's value, or null where the entity lacks it.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                object value;
                return properties.TryGetValue(propertyName, out value) ? value : null;
            }
        }

        public void Dispose()
        {
        }
    }
}
