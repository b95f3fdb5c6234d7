// Stand-in for HarmonyX's [HarmonyWrapSafe] attribute: a plain marker, not HarmonyX. The plugin's
// Harmony is Lib.Harmony, which has no wrap-safe mode, so an exception in the two patches that carry
// this attribute (PillarPostfix and the late geomorph scan Prefix) reaches the caller.
using System;

namespace HarmonyLib
{
    [AttributeUsage(AttributeTargets.Method)]
    public class HarmonyWrapSafe : Attribute
    {
    }
}
