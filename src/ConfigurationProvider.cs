/*
 * Loads, saves and merges the persisted Configuration. Get reads and deserializes, and Set
 * serializes and writes to both stores. Update, UpdateOptions and ClearLoginData each read the
 * stored state first and then write it all back through Set.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace DPSCli
{
    /// <summary>
    /// Stores the whole configuration as one JSON string in the user-level environment variable
    /// "DPS". Outside Windows, where .NET ignores the User target, the same JSON goes to the file
    /// ".dps" in the user's home folder (HOME).
    /// </summary>
    public class ConfigurationProvider
    {
        private const string Key = "DPS";

        /// <summary>
        /// If HOME is unset, the path becomes '.dps' relative to the current working directory.
        /// </summary>
        private static string FilePath => Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? string.Empty, ".dps");

        public void Clear()
        {
            Environment.SetEnvironmentVariable(Key, null, EnvironmentVariableTarget.User);
            // File.Delete does not throw when the file is missing, so clearing twice is harmless.
            if (!OperatingSystem.IsWindows()) File.Delete(FilePath);
        }

        public void ClearLoginData()
        {
            var configuration = Get();

            configuration.SessionKey = null;
            configuration.TokenID = null;
            configuration.UserID = null;

            Set(configuration);
        }

        public Configuration Get()
        {
            string json = Environment.GetEnvironmentVariable(Key, EnvironmentVariableTarget.User);
            // Outside Windows an existing file overrides whatever the environment variable holds.
            if (!OperatingSystem.IsWindows() && File.Exists(FilePath)) json = File.ReadAllText(FilePath);

            if (string.IsNullOrWhiteSpace(json))
                return new Configuration();

            // Malformed JSON is treated like no configuration, so a corrupted store resets to
            // defaults instead of failing the command.
            try
            {
                return JsonConvert.DeserializeObject<Configuration>(json);
            }
            catch
            {
                return new Configuration();
            }
        }

        public void Set(Configuration variables)
        {
            var json = JsonConvert.SerializeObject(variables);

            Environment.SetEnvironmentVariable(Key, json, EnvironmentVariableTarget.User);
            if (!OperatingSystem.IsWindows()) File.WriteAllText(FilePath, json);
        }

        public void Update(Configuration config)
        {
            var environment = Get();

            // A null field in config keeps the stored value, so Update can only set fields and
            // never clear them. ClearLoginData and Clear do the clearing.
            environment.Server = config.Server ?? environment.Server;
            environment.VaultID = config.VaultID ?? environment.VaultID;
            environment.SessionKey = config.SessionKey ?? environment.SessionKey;
            environment.TokenID = config.TokenID ?? environment.TokenID;
            environment.UserID = config.UserID ?? environment.UserID;

            Set(environment);
        }

        public T UpdateOptions<T>(T options) where T : Commands.BaseOptions
        {
            var environment = Get();

            // Values already on the options win, and missing ones come from the store. The merged
            // pair is then written back, so a SessionKey passed in replaces the stored one.
            options.SessionKey = options.SessionKey ?? environment.SessionKey;
            options.UserID = options.UserID ?? environment.UserID;

            Update(new Configuration
            {
                SessionKey = options.SessionKey,
                UserID = options.UserID
            });

            return options;
        }
    }
}
