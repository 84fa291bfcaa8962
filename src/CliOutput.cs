/*
 * Console writer for the CLI. Error and Success switch the foreground colour, print either plain
 * text or a JSON-wrapped result, and then restore the colour that was active before.
 */
using System;

namespace DPSCli
{
    public static class CliOutput
    {
        public static void EmptyLine()
        {
            Console.WriteLine();
        }

        /// <summary>
        /// Errors go to standard output, not standard error. With jsonOutput the text is serialized
        /// inside CommandError and gets no 'Error: ' prefix.
        /// </summary>
        public static void Error(string text, bool jsonOutput = false)
        {
            var originalForeground = Console.ForegroundColor;

            Console.ForegroundColor = ConsoleColor.Red;

            if (jsonOutput)
                Console.WriteLine(new CommandError<string>(text).ToJSON());
            else
                Console.WriteLine("Error: " + text);

            // The previous colour is restored so that later prompts and plain output are not
            // printed in red.
            Console.ForegroundColor = originalForeground;
        }

        public static void Prompt()
        {
            Console.Write("DPS> ");
        }

        public static void Success(string text, bool jsonOutput = false)
        {
            var originalForeground = Console.ForegroundColor;

            Console.ForegroundColor = ConsoleColor.Green;

            if (jsonOutput)
                Console.WriteLine(new CommandResult<string>(text).ToJSON());
            else
                Console.WriteLine(text);
            
            Console.ForegroundColor = originalForeground;
        }

        public static void WriteLine(string text)
        {
            Console.WriteLine(text);
        }
    }
}
