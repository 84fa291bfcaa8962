/*
 * Status fields shared by every API result; any Result but Success, WebApiRedirectToLogin
 * included, counts as an error.
 */
using DPSCli.ApiWrapper.Enums;

namespace DPSCli.ApiWrapper.Models.Results
{
    public class BaseResultEntity
    {
        public SaveResult Result { get; set; }

        public string ErrorMessage { get; set; }

        public bool HasError => Result != SaveResult.Success;
    }
}
