using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace BackEnd
{
    public class JsonKey
    {
        /// <summary>
        /// Returns true only when data is a non-null JSON object that holds the given key; null
        /// data, arrays and scalar values all give false.
        /// </summary>
        public static bool JsonDataContaionsKey(JsonData data, string key)
        {
            bool isContains = false;

            if (data == null)
                return isContains;

            if (data.IsObject == false)
            {
                return isContains;
            }

            // Looks the key up through the non-generic IDictionary view of the object, and falls
            // back to false if that cast fails.
            var objectValues = data as System.Collections.IDictionary;
            if (objectValues == null)
                return isContains;

            if (objectValues.Contains(key))
            {
                isContains = true;
            }

            return isContains;
        }
    }
}
