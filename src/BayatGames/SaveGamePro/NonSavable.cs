using System;

namespace BayatGames.SaveGamePro
{

    /// <summary>
    /// Exclude public fields and properties from being saved by default.
    /// </summary>
    [AttributeUsage ( AttributeTargets.Field | AttributeTargets.Property, Inherited = false, AllowMultiple = false )]
    public sealed class NonSavable : Attribute
    {

    }

}
