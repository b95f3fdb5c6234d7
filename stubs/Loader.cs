// Stand-in for the mod loader (BepInEx, IL2CPP build): a plain stand-in, not BepInEx. It has what a
// plugin uses: the plugin attribute and base class, the config folder, a config file of `key = value`
// lines under `[section]` headers, and a log source that writes to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }

        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    public static class Paths
    {
        /// <summary>BepInEx/config under the folder of the running program.</summary>
        public static string ConfigPath => Path.Combine(AppContext.BaseDirectory, "BepInEx", "config");
    }
}

namespace BepInEx.Unity.IL2CPP
{
    public abstract class BasePlugin
    {
        protected BasePlugin() => Log = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);

        public ManualLogSource Log { get; }

        /// <summary>Called by the loader once the plugin is created.</summary>
        public abstract void Load();
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public ManualLogSource(string sourceName) => SourceName = sourceName;

        public string SourceName { get; }

        public void LogInfo(object data) => Console.WriteLine($"[Info   :{SourceName}] {data}");
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        public ConfigEntry(T value) => Value = value;

        public T Value { get; set; }
    }

    public class ConfigFile
    {
        private readonly string m_path;
        private readonly Dictionary<(string section, string key), string> m_read = new();
        private readonly List<(string section, string key, string description, Func<string> value)> m_bound = new();

        /// <summary>Reads the file when it is there; otherwise, with saveOnInit, writes it.</summary>
        public ConfigFile(string configPath, bool saveOnInit)
        {
            m_path = configPath;
            if (File.Exists(configPath))
            {
                var section = "";
                foreach (var raw in File.ReadAllLines(configPath))
                {
                    var line = raw.Trim();
                    if (line.StartsWith('[') && line.EndsWith(']'))
                        section = line[1..^1].Trim();
                    else if (!line.StartsWith('#') && line.Contains('='))
                        m_read[(section, line[..line.IndexOf('=')].Trim())] = line[(line.IndexOf('=') + 1)..].Trim();
                }
            }
            else if (saveOnInit)
                Save();
        }

        /// <summary>The value in the file under [section] when it is there, else the default; the file is
        /// then written again with every bound setting.</summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var entry = new ConfigEntry<T>(m_read.TryGetValue((section, key), out var text)
                ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
                : defaultValue);
            m_bound.Add((section, key, description, () => Convert.ToString(entry.Value, CultureInfo.InvariantCulture)));
            Save();
            return entry;
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_path));
            var lines = new List<string>();
            string section = null;
            foreach (var setting in m_bound)
            {
                if (setting.section != section)
                    lines.AddRange(new[] { $"[{setting.section}]", "" });
                section = setting.section;
                lines.AddRange(new[] { $"# {setting.description}", $"{setting.key} = {setting.value()}", "" });
            }
            File.WriteAllLines(m_path, lines);
        }
    }
}
