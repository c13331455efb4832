/*
 * Walks a LitJson tree along a slash-separated path. GetSeparatedString splits the path into
 * tokens, and GetTokenData steps through them in order.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace IAPSystem.UnitTest
{
    public class App : MonoBehaviour
    {
        /// <summary>
        /// Returns null when an object level lacks the next key.
        /// </summary>
        public static JsonData GetTokenData(JsonData parent, string path)
        {
            var settingsContainer = GetSeparatedString(path);

            var tmp = parent;
            foreach (var token in settingsContainer)
            {
                if (tmp.IsArray)
                {
                    // On an array level, the token must parse as an integer, or Parse throws.
                    var index = System.Int32.Parse(token);
                    tmp = tmp[index];
                }
                else
                {
                    if (!tmp.Keys.Contains(token))
                    {
                        tmp = null;
                        break;
                    }
                    tmp = tmp[token];
                }
            }

            return tmp;
        }

        /// <summary>
        /// For "a/0/b", this returns "a", "0", "b". An empty path returns one empty token, and a
        /// trailing slash adds an empty last token.
        /// </summary>
        private static IEnumerable<string> GetSeparatedString(string sourceData)
        {
            var startIndex = -1;
            var list = new List<string>();

            do
            {
                var nextStartIndex = startIndex + 1;

                var indexAt = sourceData.IndexOf("/", nextStartIndex, System.StringComparison.Ordinal);
                // When no slash remains, the rest of the string becomes the final token and the
                // loop ends.
                var finallyIndexAt = indexAt == -1 ? sourceData.Length : indexAt;
                var length = finallyIndexAt - nextStartIndex;
                var text = sourceData.Substring(nextStartIndex, length);

                list.Add(text);
                startIndex = indexAt;
            } while (startIndex != -1);

            return list;
        }
    }
}
