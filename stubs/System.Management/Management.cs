// Stand-in for WMI (System.Management) on the non-Windows target, where the real package throws
// PlatformNotSupportedException. It answers SELECT * FROM <class> [WHERE <prop> = "<value>"] from a
// repository folder: <repo>/<class>/<instance> files of Name=Value lines, class and property names
// case-insensitive. The folder is the environment variable WMI_REPOSITORY, else wmi-repository in
// the temp directory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObject
    {
        private readonly Dictionary<string, string> properties;

        internal ManagementObject(Dictionary<string, string> properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// An unknown property gives null in this stub, unlike System.Management, which throws
        /// ManagementException; values here are always strings, where WMI gives them typed.
        /// </summary>
        public object this[string propertyName] => properties.TryGetValue(propertyName, out var value) ? value : null;
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public int Count => objects.Count;

        public IEnumerator GetEnumerator() => objects.GetEnumerator();

        // files are read whole by Get(): nothing stays open
        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private static readonly Regex Query = new Regex(
            @"^\s*SELECT\s+\*\s+FROM\s+(?<class>\w+)(\s+WHERE\s+(?<prop>\w+)\s*=\s*""(?<value>(\\.|[^""\\])*)"")?\s*$",
            RegexOptions.IgnoreCase);

        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        public static string RepositoryPath =>
            Environment.GetEnvironmentVariable("WMI_REPOSITORY") ?? Path.Combine(Path.GetTempPath(), "wmi-repository");

        public ManagementObjectCollection Get()
        {
            var match = Query.Match(queryString);
            if (!match.Success)
                throw new ManagementException("Invalid query: " + queryString);

            var found = new List<ManagementObject>();
            var classFolder = Directory.Exists(RepositoryPath)
                ? Directory.GetDirectories(RepositoryPath).FirstOrDefault(d =>
                    string.Equals(Path.GetFileName(d), match.Groups["class"].Value, StringComparison.OrdinalIgnoreCase))
                : null;
            if (classFolder == null)
                return new ManagementObjectCollection(found);

            string value = Regex.Replace(match.Groups["value"].Value, @"\\(.)", "$1");
            foreach (string file in Directory.GetFiles(classFolder).OrderBy(f => f, StringComparer.Ordinal))
            {
                var properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string line in File.ReadAllLines(file))
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0)
                        properties[line.Substring(0, equals).Trim()] = line.Substring(equals + 1);
                }
                if (!match.Groups["prop"].Success
                    || (properties.TryGetValue(match.Groups["prop"].Value, out var actual) && actual == value))
                    found.Add(new ManagementObject(properties));
            }
            return new ManagementObjectCollection(found);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }
}
