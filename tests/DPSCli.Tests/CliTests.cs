/*
 * End-to-end tests that call Program.Main in-process against a separate server process. A class
 * fixture starts that server once on a free loopback port and kills it when the class is done.
 * Each test sets the server with config, usually logs in, and checks the printed text or JSON and
 * the stored configuration. Parallel runs are turned off because Console and HOME are
 * process-wide.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DPSCli.Tests
{
    /// <summary>
    /// Starts the server stand-in of stubs/Server on a free loopback port.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        private readonly Process server;

        public ServerFixture()
        {
            // Binding port 0 lets the OS pick a free port, which is read and then released so the
            // server can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();

            // HttpListener prefixes must end in a slash, hence the trailing one added to Url.
            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Server.dll")}\" {Url}/") { RedirectStandardOutput = true });
            // Blocks until the server prints its first line, which it does only after its listener
            // has started, so no test calls it too early.
            server.StandardOutput.ReadLine();
        }

        public string Url { get; }

        public void Dispose()
        {
            server.Kill();
        }
    }

    /// <summary>
    /// Runs the program through Program.Main with the console captured and HOME, where the
    /// configuration lives, in a new folder for each test.
    /// </summary>
    public class CliTests : IClassFixture<ServerFixture>
    {
        private const string DefaultVaultEntry = "aaaaaaaa-0000-0000-0000-000000000001";
        private const string OtherVault = "bbbbbbbb-0000-0000-0000-000000000000";
        private const string OtherVaultEntry = "bbbbbbbb-0000-0000-0000-000000000001";

        private readonly string url;

        public CliTests(ServerFixture fixture)
        {
            url = fixture.Url;
            // xUnit builds a new instance for each test, so each test gets its own empty HOME and
            // starts with no stored configuration.
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
        }

        private static string Run(params string[] args)
        {
            var output = new StringWriter();
            // Replaces the process-wide writer; everything Main prints in this run, prompts
            // included, ends up in the returned text.
            Console.SetOut(output);
            Program.Main(args);
            return output.ToString();
        }

        private void Login()
        {
            // The server must be set first; without it login fails with "Server not set", as
            // Json_ResultsAndErrors checks.
            Run("config", "-s", url);
            Assert.Contains("Logged in.", Run("login", "-u", "alice", "-p", "wonderland"));
        }

        [Fact]
        public void Prompt_RunsEachLineUntilExit()
        {
            // Four lines: an empty one, an unknown verb, a config and exit; only exit stops the
            // loop.
            Console.SetIn(new StringReader("\nbogus\nconfig -s http://example.test\nexit\n"));

            var output = Run();

            // One prompt is written before each line read: empty, bogus, config, exit make 4, and
            // none follows exit because its -1 ends the loop.
            Assert.Equal(4, Regex.Matches(output, "DPS> ").Count);
            Assert.Equal("http://example.test", new ConfigurationProvider().Get().Server);

            // The end of input ends the prompt too.
            Console.SetIn(new StringReader("config\n"));
            // Here the prompt reads "config", prints the stored server, then meets end of input
            // and returns without an exit line.
            Assert.Contains("http://example.test", Run());
        }

        [Fact]
        public void Config_KeepsServerAndVaultAcrossRuns_AndClears()
        {
            Run("config", "-s", "http://example.test");
            // Two runs each set one field; the next check shows both survive.
            Run("config", "-v", OtherVault);

            // Each run's BaseCommand calls UpdateOptions, which must leave the stored server alone.
            var shown = Run("config");
            Assert.Contains("http://example.test", shown);
            Assert.Contains(OtherVault, shown);

            Run("config", "-c");
            Assert.DoesNotContain("example.test", Run("config"));
        }

        [Fact]
        public void Json_ResultsAndErrors()
        {
            Run("config", "-s", "http://example.test");
            // In the JSON output the pair sits under "result" with camel-cased keys.
            Assert.Equal("http://example.test", (string)JObject.Parse(Run("config", "-j"))["result"]["server"]);

            Run("config", "-c");
            // Clearing removed the server, so login fails and the JSON output carries the message
            // under "error".
            Assert.Contains("Server not set", (string)JObject.Parse(Run("login", "-u", "alice", "-p", "wonderland", "-j"))["error"]);
        }

        [Fact]
        public void Login_WrongPairStoresNothing_RightPairStoresSession()
        {
            Run("config", "-s", url);

            // A wrong password must not write a token, as the next line checks.
            Assert.Contains("Wrong user name or password.", Run("login", "-u", "alice", "-p", "wrong"));
            Assert.Null(new ConfigurationProvider().Get().TokenID);

            Login();
            var configuration = new ConfigurationProvider().Get();
            Assert.NotNull(configuration.TokenID);
            Assert.Equal(32, configuration.SessionKey.Length);
        }

        [Fact]
        public void GetCredentials_DecryptsPassword_InChosenVault()
        {
            Login();

            // Without -v or a configured vault, the entry comes from the default vault.
            Assert.Contains("Password: mail-secret", Run("get-credentials", "-e", DefaultVaultEntry));
            Assert.Equal("shop-secret", (string)JObject.Parse(Run("get-credentials", "-e", OtherVaultEntry, "-v", OtherVault, "-j"))["result"]["password"]);
            // The other vault's entry is not found once -v is dropped, so the earlier -v did not
            // stick.
            Assert.Contains("Unknown entry.", Run("get-credentials", "-e", OtherVaultEntry));
            // A random vault id fails at the vault step, before any entry is looked up.
            Assert.Contains("Unknown vault.", Run("get-credentials", "-e", OtherVaultEntry, "-v", Guid.NewGuid().ToString()));

            // The configured vault is used without -v, and -v wins over it.
            Run("config", "-v", OtherVault);
            Assert.Contains("shop-user", Run("get-credentials", "-e", OtherVaultEntry));
            // Guid.Empty names the default vault here, and -v overrides the configured one.
            Assert.Contains("mail-user", Run("get-credentials", "-e", DefaultVaultEntry, "-v", Guid.Empty.ToString()));
        }

        [Fact]
        public void SetCredentials_ThenGetShowsNewPair()
        {
            Login();

            // The space and the non-ASCII letter must come back unchanged after the round trip
            // through session encryption.
            Assert.Contains("Credentials saved.", Run("set-credentials", "-e", "bbbbbbbb-0000-0000-0000-000000000002", "-u", "new-user", "-p", "n3w pässword", "-v", OtherVault));

            var shown = Run("get-credentials", "-e", "bbbbbbbb-0000-0000-0000-000000000002", "-v", OtherVault);
            Assert.Contains("User name: new-user", shown);
            Assert.Contains("Password: n3w pässword", shown);
        }

        [Fact]
        public void Logout_EndsSession()
        {
            Login();

            Assert.Contains("Logged out.", Run("logout"));
            Assert.Null(new ConfigurationProvider().Get().TokenID);
            // With the session gone, the server answers with the not-logged-in result, whose
            // Description the command prints.
            Assert.Contains("Not logged in", Run("get-credentials", "-e", DefaultVaultEntry));
        }
    }
}
