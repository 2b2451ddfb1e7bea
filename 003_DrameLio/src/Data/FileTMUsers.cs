using System.Collections.Generic;

namespace DrameLio.Data
{
    /// <summary>
    /// List of SDLTM users
    /// </summary>
    public class FileTMUsers : List<string>
    {
        /// <summary>
        /// Tries to set a user as a new default user at specified position; the previous default user is first deleted.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public bool TrySetDefaultUser(string userName)
        {
            // Only the first occurrence is removed. The name is then inserted at index 0, so it
            // always ends up first, and the method always returns true.
            if (Contains(userName))
            {
                Remove(userName);
            }

            Insert(0, userName);

            return true;
        }
    }
}
