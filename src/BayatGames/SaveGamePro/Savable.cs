using System;

namespace BayatGames.SaveGamePro
{

	/// <summary>
	/// Make non-public fields and properties serializable.
	/// </summary>
	[AttributeUsage ( AttributeTargets.Field | AttributeTargets.Property, Inherited = false, AllowMultiple = false )]
	public sealed class Savable : Attribute
	{

    }

}
