/*
 * Handles the config verb in one of three ways, checked in order: clear, show, or save. Clear
 * wins, so "config -c -s x" only clears. With neither a server nor a vault given, the stored pair
 * is printed, as JSON or as two lines. Otherwise both values go to the provider. Every path
 * returns 0.
 */
using DPS.Cli.Commands;

namespace DPSCli.Commands.Configuration
{
    /// <summary>
    /// Not a BaseApiCommand: it must run before a server is set.
    /// </summary>
    public class ConfigurationCommand : BaseCommand<ConfigurationOptions>
    {
        public ConfigurationCommand(ConfigurationOptions options) : base(options)
        {
        }

        public override int Execute()
        {
            if (Options.Clear)
            {
                ConfigurationProvider.Clear();
                CliOutput.Success("Configuration cleared.", Options.JSON);
                return 0;
            }

            // VaultID is read here after UpdateOptions, so the test depends on what that call
            // leaves in it.
            if (Options.Server == null && Options.VaultID == null)
            {
                var configuration = ConfigurationProvider.Get();

                if (Options.JSON)
                    CliOutput.WriteLine(new CommandResult<object>(new { configuration.Server, configuration.VaultID }).ToJSON());
                else
                    CliOutput.WriteLine($"Server: {configuration.Server}\nVault: {configuration.VaultID}");
                return 0;
            }

            // One of the two fields may be null here; the tests expect a run with only -v to keep
            // the stored server.
            ConfigurationProvider.Update(new DPSCli.Configuration { Server = Options.Server, VaultID = Options.VaultID });
            CliOutput.Success("Configuration saved.", Options.JSON);
            return 0;
        }
    }
}
