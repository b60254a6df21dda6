using System.Collections.Generic;

namespace FrameWork
{
    public static class IIndexSubsetExt
    {
        // Some example extension methods exposing index-subset's as IEnumerable<int>'s:
        public static IEnumerable<int> AsEnumerable(this IIndexSubset _subset)
        {
            // Runs lazily, so Count is read on the first MoveNext and not at the call.
            int cntTotal = _subset.Count;
            int i = 0;
            while (i < cntTotal)
                yield return _subset[i++];
        }
    }
}
