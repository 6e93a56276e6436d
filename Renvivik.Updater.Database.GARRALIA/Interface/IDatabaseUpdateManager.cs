/*
 * Declares a contract whose only member is a read-only string holding the last error message.
 */
namespace Renvivik.Updater.Database.GARRALIA.Interface
{
    public interface IDatabaseUpdateManager
    {
        string LastErrorMessage { get; }
    }
}
