// Stands in for System.Management's ManagementObject (one WMI object): its properties by name.
using System.Collections.Generic;

namespace SPdriver
{
    public class ManagementObject
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
            set { properties[propertyName] = value; }
        }
    }
}
