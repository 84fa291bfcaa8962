/*
 * Typed client for the password server's REST calls made by the commands. Each method builds a
 * relative path from an entry or vault id, hands it to a RestClient request helper, and returns a
 * result entity whose Result tells success from failure. Only the two credentials calls touch the
 * password, running it through the session helpers after a GET and before a PUT. The one-argument
 * constructor passes an empty Guid as token id.
 */
using System;
using Daldevel.Server.ApiWrapper;
using DPSCli.ApiWrapper.Models;
using DPSCli.ApiWrapper.Models.Results;

namespace DPSCli.ApiWrapper
{
    public class CliApiWrapper : RestClient
    {
        public CliApiWrapper(string server) : base(server, Guid.Empty)
        {
        }

        public CliApiWrapper(string server, Guid tokenId) : base(server, tokenId)
        {
        }

        /// <summary>
        /// The password comes back decrypted with the session key.
        /// </summary>
        public InfoDataEntity<CredentialsModel> GetCredentials(Guid entryId)
        {
            var result = GetInfoDataRequest<CredentialsModel>($"entries/{entryId}/credentials");

            // On an error result Data is returned as received and no decryption is tried.
            if (!result.HasError)
                result.Data.Password = SessionDecrypt(result.Data.Password);

            return result;
        }

        public InfoDataEntity<SessionModel> Login(string userName, string password)
        {
            return GetInfoDataFromBodyRequest<CredentialsModel, SessionModel>("login", new CredentialsModel { UserName = userName, Password = password });
        }

        public SaveInfoEntity Logout()
        {
            return PostRequest("logout");
        }

        /// <summary>
        /// The password is sent encrypted with the session key.
        /// </summary>
        public SaveInfoEntity SetCredentials(Guid entryId, string userName, string password)
        {
            return PutRequest($"entries/{entryId}/credentials", new CredentialsModel { UserName = userName, Password = SessionEncrypt(password) });
        }

        public SaveInfoEntity SetVault(Guid vaultId)
        {
            return PutRequest($"vault/{vaultId}");
        }
    }
}
