/*
 * Contract for turning text into a value for one level out of levelMax.
 */
namespace LevelBased
{
	/// <summary>
	/// Interpreteur
	/// 
	/// </summary>
	public interface ILevelBasedInterpreter
	{
		T		ExecuteValue<T>	( string text, int level, int levelMax );

		object	ExecuteValue	( string text, int level, int levelMax );
	}
}
