/*
 * Status-only result, returned by Logout, SetCredentials and SetVault of CliApiWrapper.
 */
namespace DPSCli.ApiWrapper.Models.Results
{
    public class SaveInfoEntity : BaseResultEntity
    {
    }
}
