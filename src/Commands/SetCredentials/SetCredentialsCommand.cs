/*
 * Replaces an entry's user name and password in the selected vault. It follows the same steps as
 * GetCredentialsCommand: it checks CanExecute, selects the vault, calls the wrapper and reports
 * the error or "Credentials saved.". The wrapper encrypts the password, so the plain value is
 * passed in here.
 */
namespace DPSCli.Commands.SetCredentials
{
    public class SetCredentialsCommand : BaseApiCommand<SetCredentialsOptions>
    {
        public SetCredentialsCommand(SetCredentialsOptions options) : base(options)
        {
        }

        public override int Execute()
        {
            // If CanExecute fails, SetVault is skipped; either failure returns 1 before anything
            // is sent.
            if (!CanExecute || !SetVault())
                return 1;

            var result = ApiWrapper.SetCredentials(Options.EntryID, Options.UserName, Options.Password);

            if (result.HasError)
            {
                ManageErrorResult(result);
                return 1;
            }

            CliOutput.Success("Credentials saved.", Options.JSON);
            return 0;
        }
    }
}
