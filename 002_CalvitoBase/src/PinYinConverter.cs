using System.Collections.Generic;


namespace Calvito.Base
{
    public static partial class PinYinConverter
    {
        /// <summary>
        /// Shared static field, so each conversion overwrites the previous value.
        /// </summary>
        static string romanized;
        /// <summary>
        /// Static map shared across all calls, one spelling per character.
        /// </summary>
        static Dictionary<char, string> charMap;
    }
}
