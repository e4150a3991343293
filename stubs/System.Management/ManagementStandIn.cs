// Stand-in for WMI (System.Management), which is Windows' own: it answers DeviceId's queries from a
// repository file named by the environment variable WMI_REPOSITORY, one instance a line,
// "Class;Property=Value;Property=Value". No file, no instances; a property an instance lacks reads null.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementScope
    {
        public ManagementScope(string path)
        {
        }
    }

    public class SelectQuery
    {
        internal string sClassName;
        internal string sCondition;

        public SelectQuery(string className)
            : this(className, null)
        {
        }

        public SelectQuery(string className, string condition)
        {
            sClassName = className;
            sCondition = condition;
        }
    }

    public class ManagementObject
    {
        internal Dictionary<string, string> Properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A name the instance lacks reads null in this stub, whereas System.Management throws a
        /// ManagementException for a property the WMI class does not define.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                string sValue;
                return Properties.TryGetValue(propertyName, out sValue) ? sValue : null;
            }
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private List<ManagementObject> Items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            Items = items;
        }

        public IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        // Nothing to release: the instances are read from a file, not held by WMI.
        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private SelectQuery Query;

        /// <summary>
        /// This stub ignores the scope, so every query reads the same file whatever namespace the
        /// path names; the real searcher queries the scope's namespace.
        /// </summary>
        public ManagementObjectSearcher(ManagementScope scope, SelectQuery query)
        {
            Query = query;
        }

        /// <summary>
        /// The instances of the query's class that meet its condition, Property='value' (WQL writes \ as \\).
        /// </summary>
        public ManagementObjectCollection Get()
        {
            List<ManagementObject> Found = new List<ManagementObject>();
            string sFile = Environment.GetEnvironmentVariable("WMI_REPOSITORY");
            if (string.IsNullOrEmpty(sFile) || !File.Exists(sFile))
                return new ManagementObjectCollection(Found);

            string sProperty = null, sWanted = null;
            if (!string.IsNullOrEmpty(Query.sCondition))
            {
                // Only a single Property='value' test is parsed here, whereas WQL also takes AND,
                // OR and other operators.
                int iEquals = Query.sCondition.IndexOf('=');
                sProperty = Query.sCondition.Substring(0, iEquals).Trim();
                sWanted = Query.sCondition.Substring(iEquals + 1).Trim().Trim('\'').Replace(@"\\", @"\");
            }

            foreach (string sLine in File.ReadAllLines(sFile))
            {
                string[] Parts = sLine.Split(';');
                if (!string.Equals(Parts[0].Trim(), Query.sClassName, StringComparison.OrdinalIgnoreCase))
                    continue;
                ManagementObject Item = new ManagementObject();
                for (int i = 1; i < Parts.Length; i++)
                {
                    int iEquals = Parts[i].IndexOf('=');
                    if (iEquals > 0)
                        Item.Properties[Parts[i].Substring(0, iEquals)] = Parts[i].Substring(iEquals + 1);
                }
                if (sProperty == null || string.Equals((string)Item[sProperty], sWanted, StringComparison.OrdinalIgnoreCase))
                    Found.Add(Item);
            }
            return new ManagementObjectCollection(Found);
        }

        public void Dispose()
        {
        }
    }
}
