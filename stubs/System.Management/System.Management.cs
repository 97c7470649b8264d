// Stand-in for WMI off Windows: answers the System.Management calls that Program.cs makes
// with the instances in the MOF file that the environment variable WMI_REPOSITORY names.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ObjectQuery
    {
        public ObjectQuery(string query)
        {
            QueryString = query;
        }

        internal readonly string QueryString;
    }

    public class ManagementObjectSearcher
    {
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(string query) : this(new ObjectQuery(query))
        {
        }

        public ManagementObjectSearcher(ObjectQuery query)
        {
            this.query = query;
        }

        // "Select * from <class>": the class is the last word.
        public ManagementObjectCollection Get()
        {
            string[] words = query.QueryString.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return new ManagementObjectCollection(words[words.Length - 1]);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementObject>
    {
        private readonly List<ManagementObject> instances = new List<ManagementObject>();

        // Reads the plain subset of MOF: "instance of <Class>" starts an instance and
        // "<Property> = <value>;" sets one of its properties; other lines are skipped.
        internal ManagementObjectCollection(string className)
        {
            ManagementObject current = null;
            foreach (string raw in File.ReadAllLines(Environment.GetEnvironmentVariable("WMI_REPOSITORY")))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("instance of ", StringComparison.OrdinalIgnoreCase))
                {
                    current = null;
                    if (string.Equals(line.Substring(12).Trim(), className, StringComparison.OrdinalIgnoreCase))
                    {
                        current = new ManagementObject();
                        instances.Add(current);
                    }
                }
                else if (current != null && equals > 0)
                {
                    current.Properties[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim().TrimEnd(';').Trim().Trim('"');
                }
            }
        }

        public IEnumerator<ManagementObject> GetEnumerator()
        {
            return instances.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject
    {
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName]
        {
            get { return Properties[propertyName]; }
        }
    }
}
