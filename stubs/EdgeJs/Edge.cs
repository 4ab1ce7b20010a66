// Stand-in for the EdgeJs package (Edge.js, Node.js in-process), which NuGet does not serve here.
using System;
using System.Threading.Tasks;

namespace EdgeJs
{
    public static class Edge
    {
        public static Func<object, Task<object>> Func(string code)
        {
            throw new NotSupportedException("EdgeJs stand-in: no JavaScript engine yet");
        }
    }
}
