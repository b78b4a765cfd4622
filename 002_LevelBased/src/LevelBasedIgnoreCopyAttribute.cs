using System;

namespace LevelBased
{
	/// <summary>
	/// Ignore la propriété lors de la copie de l'instance d'origine vers les instances générées 
	/// </summary>
	[AttributeUsage( AttributeTargets.Property, AllowMultiple = false )]
	public class LevelBasedIgnoreCopyAttribute : Attribute
	{
		public LevelBasedIgnoreCopyAttribute()
		{
		}
	}
}
