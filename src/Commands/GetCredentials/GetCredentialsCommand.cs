/*
 * Fetches one entry's credentials and prints them. It stops with 1 if the command can't run, the
 * vault can't be selected or the server reports an error. It prints either the whole
 * CredentialsModel as JSON or two labelled lines, and returns 0.
 */
using DPSCli.ApiWrapper.Models;

namespace DPSCli.Commands.GetCredentials
{
    public class GetCredentialsCommand : BaseApiCommand<GetCredentialsOptions>
    {
        public GetCredentialsCommand(GetCredentialsOptions options) : base(options)
        {
        }

        public override int Execute()
        {
            // The || short-circuits, so SetVault is called only when CanExecute holds, and always
            // before the entry is asked for.
            if (!CanExecute || !SetVault())
                return 1;

            var result = ApiWrapper.GetCredentials(Options.EntryID);

            if (result.HasError)
            {
                ManageErrorResult(result);
                return 1;
            }

            // Both forms show the password as returned by GetCredentials, already decrypted.
            if (Options.JSON)
                CliOutput.WriteLine(new CommandResult<CredentialsModel>(result.Data).ToJSON());
            else
                CliOutput.WriteLine($"User name: {result.Data.UserName}\nPassword: {result.Data.Password}");
            return 0;
        }
    }
}
