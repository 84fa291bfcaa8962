/*
 * Adds no members to BaseResultEntity; only its type tells it apart.
 */
namespace DPSCli.ApiWrapper.Models.Results
{
    public class DeleteInfoEntity : BaseResultEntity
    {
    }
}
