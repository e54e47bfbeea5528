using System;
using System.Collections.Generic;
using System.Globalization;

namespace WindMill.Archive
{
    /// <summary>
    /// Named values with a version. A value added under an existing name replaces it. The typed
    /// getters convert the stored value like SerializationInfo does, so an int can be read with
    /// GetDouble; GetValue returns the stored object itself. Values must be serializable, since a
    /// folder stores the dictionary through the BinaryFormatter.
    /// </summary>
    [Serializable]
    public class DataDictionary
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public DataDictionary() : this(new Version(1, 0))
        {
        }

        public DataDictionary(Version version)
        {
            Version = version;
        }

        public DataDictionary(int major, int minor, int build) : this(new Version(major, minor, build))
        {
        }

        public Version Version { get; }

        public void AddValue(string name, object value) => _values[name] = value;

        public bool Contains(string name) => _values.ContainsKey(name);

        public object GetValue(string name) => _values[name];

        public T GetValue<T>(string name) => (T)_values[name];

        public string GetString(string name) => _values[name] == null ? null : Convert.ToString(_values[name], CultureInfo.InvariantCulture);

        public short GetInt16(string name) => Convert.ToInt16(_values[name], CultureInfo.InvariantCulture);

        public int GetInt32(string name) => Convert.ToInt32(_values[name], CultureInfo.InvariantCulture);

        public long GetInt64(string name) => Convert.ToInt64(_values[name], CultureInfo.InvariantCulture);

        public double GetDouble(string name) => Convert.ToDouble(_values[name], CultureInfo.InvariantCulture);

        public bool GetBoolean(string name) => Convert.ToBoolean(_values[name], CultureInfo.InvariantCulture);

        public byte GetByte(string name) => Convert.ToByte(_values[name], CultureInfo.InvariantCulture);

        public DateTime GetDateTime(string name) => Convert.ToDateTime(_values[name], CultureInfo.InvariantCulture);
    }
}
