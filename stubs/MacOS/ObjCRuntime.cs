// Stand-in for the host platform: the Xamarin.Mac ObjCRuntime attributes that mark native callbacks and
// function-pointer delegates. Mono's JIT needs neither, so they only carry their arguments (README: "Stand-ins").
using System;

namespace ObjCRuntime
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public Type DelegateType { get; private set; }
        public MonoPInvokeCallbackAttribute(Type delegateType) { DelegateType = delegateType; }
    }

    [AttributeUsage(AttributeTargets.Delegate)]
    public sealed class MonoNativeFunctionWrapperAttribute : Attribute
    {
    }
}
