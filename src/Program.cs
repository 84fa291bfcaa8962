/*
 * Entry point of the CLI. With arguments it runs one command and exits; without them it starts an
 * interactive prompt that reads commands line by line. Both paths parse with CommandLineParser
 * into one of six option types and dispatch to the matching command's Execute.
 */
using DPSCli.Commands.Configuration;
using DPSCli.Commands.Exit;
using DPSCli.Commands.GetCredentials;
using DPSCli.Commands.Login;
using DPSCli.Commands.Logout;
using DPSCli.Commands.SetCredentials;
using System;
using CommandLine;

namespace DPSCli
{
    public class Program
    {
        public static void Main(string[] args)
        {
            if (HasCommandListArguments(args))
            {
                RunSimpleCommand(args);
                return;
            }
            
            RunExecutionLoop();
        }

        /// <summary>
        /// Returns false only when a command's Execute returns -1. Parse errors map to 1, so after
        /// the parser prints its help text, the loop keeps running following a mistyped command.
        /// </summary>
        private static bool HandleActions(string[] args)
        {
            var result = Parser.Default.ParseArguments<
                    ConfigurationOptions,
                    LoginOptions,
                    GetCredentialsOptions,
                    SetCredentialsOptions,
                    LogoutOptions,
                    ExitOptions>(args)
                .MapResult(
                    (ConfigurationOptions options) => new ConfigurationCommand(options).Execute(),
                    (LoginOptions options) => new LoginCommand(options).Execute(),
                    (GetCredentialsOptions options) => new GetCredentialsCommand(options).Execute(),
                    (SetCredentialsOptions options) => new SetCredentialsCommand(options).Execute(),
                    (LogoutOptions options) => new LogoutCommand(options).Execute(),
                    (ExitOptions options) => new ExitCommand(options).Execute(),
                    err => 1);

            // -1 is the only value that stops the interactive loop; every other Execute result
            // continues it.
            return result != -1;
        }

        private static bool HasCommandListArguments(string[] args)
        {
            return args != null && args.Length > 0;
        }

        /// <summary>
        /// The prompt is printed once before the first read, then after each handled command
        /// following an empty line.
        /// </summary>
        private static void RunExecutionLoop()
        {
            CliOutput.Prompt();

            // Input is split on single spaces only, so quoted arguments with spaces are split
            // apart. The end of input ends the loop as 'exit' does.
            while (HandleActions((Console.ReadLine() ?? "exit").Split(' ')))
            {
                CliOutput.EmptyLine();
                CliOutput.Prompt();
            }
        }

        /// <summary>
        /// The return value is ignored, so a single command ends the process with exit code 0
        /// whatever it returned.
        /// </summary>
        private static void RunSimpleCommand(string[] args)
        {
            HandleActions(args);
        }
    }
}
