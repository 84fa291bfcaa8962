/*
 * Base class for commands that talk to the server. The constructor reads the stored configuration,
 * settles which vault ID to use, builds the API wrapper, and only then marks the command as
 * executable. Derived commands use ApiWrapper and send failed results through ManageErrorResult.
 * SetVault sends the chosen vault to the server.
 */
using DPSCli.ApiWrapper.Models.Results;
using System;
using DPS.Cli.Commands;

namespace DPSCli.Commands
{
    public abstract class BaseApiCommand<T> : BaseCommand<T> where T : BaseOptions, new()
    {
        protected BaseApiCommand(BaseOptions options) : base(options)
        {
            var environment = ConfigurationProvider.Get();
            // Without a server the constructor stops here, so ApiWrapper stays null and CanExecute
            // stays false.
            if (string.IsNullOrWhiteSpace(environment.Server))
            {
                CliOutput.Error("Server not set. Use the command 'config -s' to set the server URL.", Options.JSON);
                return;
            }

            // A vault given on the command line wins over the stored one. If the chosen value is
            // not a GUID (e.g. '-v abc'), the stored vault is not tried and the empty GUID is used
            // instead.
            if (Guid.TryParse(Options.VaultID ?? environment.VaultID, out var _))
                Options.VaultID = Options.VaultID ?? environment.VaultID;
            else
                Options.VaultID = Guid.Empty.ToString();

            // The stored token and session key reach the wrapper only when TokenID parses as a
            // GUID.
            if (Guid.TryParse(environment.TokenID, out var tokenID))
                ApiWrapper = new DPSCli.ApiWrapper.CliApiWrapper(environment.Server, tokenID) { SessionKey = environment.SessionKey };
            else
                ApiWrapper = new DPSCli.ApiWrapper.CliApiWrapper(environment.Server);

            CanExecute = true;
        }

        protected ApiWrapper.CliApiWrapper ApiWrapper { get; private set; }

        protected bool CanExecute { get; set; }

        protected virtual void ManageErrorResult(BaseResultEntity apiResult)
        {
            CliOutput.Error($"{apiResult.Result.GetDescription()} {apiResult.ErrorMessage}", Options.JSON);
        }

        protected bool SetVault()
        {
            // new Guid cannot fail here, because the constructor has already reduced VaultID to a
            // parseable GUID.
            var result = ApiWrapper.SetVault(new Guid(Options.VaultID));

            if (result.HasError)
            {
                ManageErrorResult(result);
                return false;
            }
            return true;
        }
    }
}
