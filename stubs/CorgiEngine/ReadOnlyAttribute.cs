// Stand-in for the Corgi Engine asset's MoreMountains.ReadOnlyAttribute: shows a field greyed out in
// the inspector; no effect at run time. In MoreMountains, around the asset's own namespaces, the
// scripts of MoreMountains.CorgiEngine find it before the NaughtyAttributes one that some of them
// also import, while the scripts outside keep NaughtyAttributes' own.
using System;

namespace MoreMountains
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }
}
