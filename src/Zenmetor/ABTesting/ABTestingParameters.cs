/*
 * Stores A/B test parameters by name, with values of any type. Set on a name that is already
 * stored replaces its value.
 */
using System.Collections.Generic;

namespace Zenmetor.ABTesting
{
    public class ABTestingParameters
    {
        private Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Set(string name, object value)
        {
            _values[name] = value;
        }

        /// <summary>
        /// Null when the parameter was never set.
        /// </summary>
        public object Get(string name)
        {
            object value;
            // A stored null and a name that was never set both give null.
            return _values.TryGetValue(name, out value) ? value : null;
        }
    }
}
