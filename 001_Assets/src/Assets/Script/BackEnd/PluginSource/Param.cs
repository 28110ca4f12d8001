/*
 * Holds request parameters in a SortedList keyed by name, so Add overwrites a repeated key,
 * GetValue hands out that same list and GetJson serializes it.
 */
using System.Collections;
using LitJson;

namespace BackEnd
{
    /// <summary>
    /// 요청 파라미터 (컬럼명과 값)
    /// </summary>
    public class Param
    {
        private SortedList _values = new SortedList();

        public void Add(string key, string value)
        {
            _values[key] = value;
        }

        public SortedList GetValue()
        {
            return _values;
        }

        public string GetJson()
        {
            return JsonMapper.ToJson(_values);
        }
    }
}
