namespace DPSCli.ApiWrapper.Models
{
    /// <summary>
    /// A user name and password pair: the login body, and an entry's credentials.
    /// </summary>
    public class CredentialsModel
    {
        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
