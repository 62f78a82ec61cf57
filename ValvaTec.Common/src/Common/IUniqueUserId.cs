/*
 * Declares a holder that stores and returns a user identifier string.
 */
namespace ValvaTec.Common
{
    public interface IUniqueUserId
    {
        void Set(string id);
        string Get();
    }
}
