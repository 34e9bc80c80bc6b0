using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Timberman.Common
{
    /// <summary>
    /// Values kept as key=value lines in a file under the user's local application data, so they
    /// survive a restart. The file is read on every access.
    /// </summary>
    public static class LocalSettings
    {
        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Timberman", "settings.txt");

        /// <summary>
        /// The stored string, or null when the key was never set.
        /// </summary>
        public static string GetValue(string key)
        {
            ReadValues().TryGetValue(key, out var value);
            return value;
        }

        public static void SetValue(string key, object value)
        {
            var values = ReadValues();
            values[key] = value.ToString();
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, values.Select(f => f.Key + "=" + f.Value));
        }

        private static Dictionary<string, string> ReadValues()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, string>();
            return File.ReadAllLines(FilePath).Select(f => f.Split('=', 2)).ToDictionary(f => f[0], f => f[1]);
        }
    }
}
