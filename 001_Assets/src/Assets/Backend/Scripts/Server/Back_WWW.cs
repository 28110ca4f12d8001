/*
 * Reads the HTTP status code of a Unity WWW request from its STATUS response header by parsing
 * that status line, returning 0 when headers, the header or a numeric code are missing.
 */
using UnityEngine;
using System;

namespace BackEnd {
    public class Back_WWW
    {

        //Response Header 에서 Status Code 찾기
        public int getResponseCode(WWW request)
        {

            int responseCode = 0; // status code 못 찾으면 0 반환
            if (request.responseHeaders == null)
            {

            }
            else
            {

                if (!request.responseHeaders.ContainsKey("STATUS"))
                {

                }
                else
                {

                    responseCode = parseResponseCode(request.responseHeaders["STATUS"]);
                }
            }

            return responseCode;
        }

        public int parseResponseCode(string statusLine)
        {
            int ret = 0;

            string[] components = statusLine.Split(' ');
            // A line such as "HTTP/1.1 404 Not Found" splits into four parts, so components[1]
            // gives 404; fewer than three parts leaves 0.
            if (components.Length < 3)
            {

            }
            else
            {

                // A failed TryParse sets ret to 0.
                if (!int.TryParse(components[1], out ret))
                {

                }
            }
            return ret;
        }
    }
}
