// Stand-in for Unity's AOT.MonoPInvokeCallbackAttribute: marks a static method that native code calls back
// (needed for IL2CPP/AOT builds); here it only marks.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
