/*
 * Command for the exit verb; it does no work, and its -1 differs from the 0 and 1 the other
 * commands return.
 */
using DPS.Cli.Commands;
using DPSCli.Commands.Exit;

namespace DPSCli.Commands.Logout
{
    public class ExitCommand : BaseCommand<ExitOptions>
    {
        public ExitCommand(ExitOptions options) : base(options)
        {
        }

        /// <summary>
        /// -1 ends the interactive loop.
        /// </summary>
        public override int Execute()
        {
            return -1;
        }
    }
}
