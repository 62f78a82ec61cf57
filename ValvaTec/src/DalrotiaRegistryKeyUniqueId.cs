/*
 * Returns the id from DalrotiaRegistryKeyIdExtractor. If extraction throws or yields an empty id,
 * it falls back to PersistentClientId. Set only logs an error.
 */
using ValvaTec.Common;

namespace ValvaTec
{
    class DalrotiaRegistryKeyUniqueId : IUniqueUserId
    {
        public string Get()
        {
            string uniqueUserId = "";
            try
            {
                uniqueUserId = new DalrotiaRegistryKeyIdExtractor().GetId();
            }
            catch (System.Exception e)
            {
                Log.Error(e,"Get");
            }
            if (string.IsNullOrEmpty(uniqueUserId))
            {
                uniqueUserId = new PersistentClientId().Get();
            }
            return uniqueUserId;
        }

        public void Set(string id)
        {
            Log.Error("Setting unique id not supported","Set");
        }
    }
}
