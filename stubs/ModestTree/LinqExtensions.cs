// Stand-in for ModestTree's LinqExtensions (the helper library shipped with Zenject): IsEmpty, as
// DevConsoleView calls it on strings.
using System.Collections.Generic;
using System.Linq;

namespace ModestTree
{
    public static class LinqExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> enumerable)
        {
            return !enumerable.Any();
        }
    }
}
