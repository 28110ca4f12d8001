/*
 * Blocks the calling thread in a busy loop until the WWW finishes, then returns true only if it
 * reported no error.
 */
using UnityEngine;

namespace BackEnd
{
    public class TimeoutCheck
    {
        public static bool IsTimeout(ref WWW www)
        {
            while (!www.isDone)
            {
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                return false;
            }

            return true;
        }
    }
}
