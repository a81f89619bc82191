using System;

namespace RT.LM
{
    /// <summary>
    /// The licensed features; the value is stored as FeatureID with every lease.
    /// </summary>
    public enum Feature
    {
        None = 0,
        Base = 1,
        RemoteTechTOTAL = 2,
        RemoteServiceManager = 3
    }
}
