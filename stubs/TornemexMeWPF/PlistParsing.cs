// Stand-in for the outside TornemexMeWPF assembly: PlistParsing, a dictionary of a property list read with the
// plist-cil package, whose values come back as string, int, double, bool, List<object> or nested PlistParsing.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Claunia.PropertyList;

namespace TornemexMeWPF.Utility
{
    public class PlistParsing : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly List<string> _keys = new List<string>();

        /// <summary>Reads the plist (XML, binary or ASCII) whose root is a dictionary.</summary>
        public PlistParsing(Stream stream) : this((NSDictionary)PropertyListParser.Parse(stream)) { }

        private PlistParsing(NSDictionary dict)
        {
            foreach (KeyValuePair<string, NSObject> pair in dict)
            {
                _keys.Add(pair.Key);
                _values[pair.Key] = Convert(pair.Value);
            }
        }

        private static object Convert(NSObject obj)
        {
            switch (obj)
            {
                case NSString s: return s.Content;
                case NSNumber n:
                    if (n.isBoolean()) return n.ToBool();
                    if (n.isInteger()) return n.ToInt();
                    return n.ToDouble();
                case NSArray a:
                    var list = new List<object>();
                    foreach (NSObject item in a)
                        list.Add(Convert(item));
                    return list;
                case NSDictionary d: return new PlistParsing(d);
                default: return obj?.ToObject(); // dates and data as DateTime and byte[]
            }
        }

        /// <summary>The value under key, or null when the key is missing.</summary>
        public dynamic this[string key]
        {
            get { return key != null && _values.TryGetValue(key, out object value) ? value : null; }
        }

        public bool ContainsKey(string key) => key != null && _values.ContainsKey(key);

        public int Count => _keys.Count;

        /// <summary>Pairs in the order the plist lists its keys.</summary>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            foreach (string key in _keys)
                yield return new KeyValuePair<string, object>(key, _values[key]);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
