/*
 * Base of the commands: the constructor creates a ConfigurationProvider, casts the parsed options
 * to T, passes them through UpdateOptions and keeps the returned object as Options, all before
 * Execute runs. Options of another type make the cast throw.
 */
using DPSCli;
using DPSCli.Commands;

namespace DPS.Cli.Commands
{
    public abstract class BaseCommand<T> where T : BaseOptions, new()
    {
        protected BaseCommand(BaseOptions options)
        {
            ConfigurationProvider = new ConfigurationProvider();
            Options = ConfigurationProvider.UpdateOptions((T)options);
        }

        protected ConfigurationProvider ConfigurationProvider { get; }

        protected T Options { get; }

        public abstract int Execute();
    }
}
