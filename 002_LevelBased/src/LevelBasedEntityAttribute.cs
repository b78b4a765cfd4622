/*
 * Marks a class as generated per level and packs a base id and a level into one id value, then
 * unpacks it again. GetAttribute reads and validates the class marker, Process writes the packed
 * id and the level into a generated instance, and ExtractValue reads one property by reflection
 * with a type check. The packed id is baseId * multiplier + level, so division recovers the base
 * id and the remainder recovers the level; this round-trips only while 0 <= level < multiplier and
 * the product fits the id type. Each object-taking helper dispatches on the boxed id's runtime
 * type among int, uint, long, ulong, short and ushort and throws for any other type.
 */
using System;

namespace LevelBased
{
	/// <summary>
	/// Indique que la classe est généré en fonction d'un niveau
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, Inherited = true, AllowMultiple = false )]
	public class LevelBasedEntityAttribute : Attribute
	{
		/// <summary>
		/// nom de la propriété auquel la génération sera basé
		/// </summary>
		public string IdentificatorPropertyName	= "Id";
		/// <summary>
		/// multiplicateur d'identifiant pour éviter les doublons
		/// </summary>
		public int		IdentificatorMultiplier;
		/// <summary>
		/// nom de la propriété de niveau
		/// </summary>
		public string	LevelPropertyName		= "Level";

		#region static 
		/// <summary>
		/// Seuil maximal pour LevelBasedEntityAttribute.IdentificatorMultiplier 
		/// Evite que l'Id dépasse la taille autorisé
		/// </summary>
		private const int SHORT_IDENTIFICATOR_MULTIPLIER_MAX_VALUE = 10000;

		internal static LevelBasedEntityAttribute GetAttribute<T>()
		{
			return GetAttribute( typeof( T ) );
		}
		
		internal static LevelBasedEntityAttribute GetAttribute( Type type )
		{
			// Searching with inherit true makes a subclass of a marked class count as marked; the
			// first attribute found is validated and returned.
			foreach( LevelBasedEntityAttribute attribute in type.GetCustomAttributes( typeof( LevelBasedEntityAttribute ), true ) )
			{
				if ( attribute != null )
				{
					if ( string.IsNullOrEmpty( attribute.IdentificatorPropertyName ) ) 
					{
						throw new Exception( "IdentificatorPropertyName is null or empty" );
					}
					
					// A multiplier of zero would make every CalculateBaseId and CalculateLevel
					// overload divide by zero, so it is rejected before any id arithmetic runs.
					if ( attribute.IdentificatorMultiplier <= 0 )
					{
						throw new Exception( "IdentificatorMultiplier must be above 0" );
					}
					
					if ( string.IsNullOrEmpty( attribute.LevelPropertyName ) )
					{
						throw new Exception( "LevelPropertyName is null or empty" );
					}
					
					return attribute;
				}
			}

			// Null means the type carries no marker; the public entry points in
			// LevelBasedGenerator check for it and throw their own message.
			return null;
		}
		
		/// <summary>
		/// Reads the id from origin and writes the packed id and the level into result; origin
		/// itself is only read.
		/// </summary>
		internal static void Process<T>( T origin, T result, int level )
		{
			Type		type		= typeof( T );
			var			attribute	= GetAttribute( type );
			
			var idProperty		= type.GetProperty( attribute.IdentificatorPropertyName );
			if ( idProperty == null )
			{
				throw new Exception( "property " + attribute.IdentificatorPropertyName + " not found in type " + type );
			}
			
			Type idType	= idProperty.PropertyType;
			
			// Only 16-bit ids get the 10000 cap on the multiplier; wider id types accept any
			// positive multiplier.
			if ( idType.Equals( typeof( short ) ) || idType.Equals( typeof( ushort ) ) )
			{
				if ( attribute.IdentificatorMultiplier > SHORT_IDENTIFICATOR_MULTIPLIER_MAX_VALUE )
				{
					throw new Exception( "identificator multiplier must be lower then " + SHORT_IDENTIFICATOR_MULTIPLIER_MAX_VALUE + " for id property type " + idType );
				}
			}
			
			// The boxed id picks the typed overload, e.g. int origin id 12, multiplier 1000, level
			// 3 gives 12003, which SetValue then stores.
			var id		= CalculateId( idProperty.GetValue( origin, null ), attribute.IdentificatorMultiplier, level );
			idProperty.SetValue( result, id, null );
			
			// The level property is required, and it receives a boxed int, so reflection rejects a
			// level property of any other type.
			var levelProperty	= type.GetProperty( attribute.LevelPropertyName );
			if ( levelProperty != null )
			{
				levelProperty.SetValue( result, level, null );
			}
			else
			{
				throw new Exception( "property " + attribute.LevelPropertyName + " not found in type " + type );
			}
		}
		
		/// <summary>
		/// Reads a named property from obj and unboxes it to T; LevelBasedGenerator uses it to read
		/// the origin's level as the highest level to generate.
		/// </summary>
		internal static T ExtractValue<T>( Type type, string levelPropertyName, object obj )
		{
			if ( type == null )
			{
				throw new NullReferenceException( "type is null" );
			}
			
			if ( levelPropertyName == null )
			{
				throw new NullReferenceException( "levelPropertyName is null" );
			}
			
			if ( obj == null )
			{	
				throw new NullReferenceException( "obj is null" );
			}
			
			var levelProperty	= type.GetProperty( levelPropertyName );
			if ( levelProperty == null )
			{
				throw new Exception( "property " + levelPropertyName + " not found in type " + type );
			}
			
			var value	= levelProperty.GetValue( obj, null );
			if ( value == null )
			{
				throw new NullReferenceException( "property " + levelPropertyName + " value is null" );
			}
			
			// The is test needs the exact boxed type, so a short or long property does not pass
			// for T = int even though the value would convert.
			if ( ! ( value is T ) )
			{
				throw new Exception( "property " + levelPropertyName + " must be int" );
			}
			
			return (T) value;
		}
		#endregion
		
		#region static identifiant id
		/// <summary>
		/// The runtime type of baseId, not the class's id property type, decides which overload
		/// runs and so the boxed type returned.
		/// </summary>
		internal static object CalculateId( object baseId, int multiplier, int level )
		{
			if ( baseId == null )
			{
				throw new Exception( "id cannot be null" );
			}
			if ( baseId is int )
			{
				return CalculateId( (int) baseId, multiplier, level );
			}
			if ( baseId is uint )
			{
				return CalculateId( (uint) baseId, multiplier, level );
			}
			if ( baseId is long )
			{
				return CalculateId( (long) baseId, multiplier, level );
			}
			if ( baseId is ulong )
			{
				return CalculateId( (ulong) baseId, multiplier, level );
			}
			if ( baseId is short )
			{
				return CalculateId( (short) baseId, multiplier, level );
			}
			if ( baseId is ushort )
			{
				return CalculateId( (ushort) baseId, multiplier, level );
			}
			throw new Exception( "unsupported id type " + baseId.GetType() );
		}
		
		/// <summary>
		/// Example: 7 * 100 + 2 = 702; in an unchecked context a product past int range wraps
		/// instead of throwing.
		/// </summary>
		internal static int CalculateId( int baseId, int multiplier, int level )
		{
			return baseId * multiplier + level;
		}

		internal static uint CalculateId( uint baseId, int multiplier, int level )
		{
			// Widening to long computes the product in 64 bits, then the unchecked cast keeps the
			// low 32 bits, e.g. 4000000000 * 2 + 1 = 8000000001 becomes 3705032705.
			return unchecked( (uint)( ( (long) baseId * multiplier ) + level ) );
		}

		internal static long CalculateId( long baseId, int multiplier, int level )
		{
			return baseId * multiplier + level;
		}

		internal static ulong CalculateId( ulong baseId, int multiplier, int level )
		{
			// A negative level cast to ulong wraps to a very large value; the multiplier is
			// already known positive from GetAttribute.
			return baseId * (ulong) multiplier + (ulong) level;
		}

		internal static short CalculateId( short baseId, int multiplier, int level )
		{
			// The arithmetic runs in int and the cast narrows to 16 bits, e.g. 30 * 10000 + 1 =
			// 300001 does not fit and wraps.
			return (short)( baseId * multiplier + level );
		}

		internal static ushort CalculateId( ushort baseId, int multiplier, int level )
		{
			return (ushort)( baseId * multiplier + level );
		}
		
		/// <summary>
		/// Inverts the packing by integer division, e.g. 12003 / 1000 = 12; signed division
		/// truncates toward zero, so negative ids round toward zero.
		/// </summary>
		internal static object CalculateBaseId( object id, int multiplier )
		{
			if ( id == null )
			{
				throw new Exception( "id cannot be null" );
			}
			if ( id is int )
			{
				return CalculateBaseId( (int) id, multiplier );
			}
			if ( id is uint )
			{
				return CalculateBaseId( (uint) id, multiplier );
			}
			if ( id is long )
			{
				return CalculateBaseId( (long) id, multiplier );
			}
			if ( id is ulong )
			{
				return CalculateBaseId( (ulong) id, multiplier );
			}
			if ( id is short )
			{
				return CalculateBaseId( (short) id, multiplier );
			}
			if ( id is ushort )
			{
				return CalculateBaseId( (ushort) id, multiplier );
			}
			throw new Exception( "unsupported id type " + id.GetType() );
		}

		internal static int CalculateBaseId( int id, int multiplier )
		{
			return id / multiplier;
		}

		internal static uint CalculateBaseId( uint id, int multiplier )
		{
			// Casting the multiplier to uint keeps its value because GetAttribute only accepts a
			// positive multiplier.
			return id / (uint) multiplier;
		}

		internal static long CalculateBaseId( long id, int multiplier )
		{
			return id / multiplier;
		}

		internal static ulong CalculateBaseId( ulong id, int multiplier )
		{
			return id / (ulong) multiplier;
		}

		internal static short CalculateBaseId( short id, int multiplier )
		{
			// Narrowing back to short cannot overflow because dividing by a multiplier of at least
			// 1 never grows the magnitude.
			return (short)( id / multiplier );
		}

		internal static ushort CalculateBaseId( ushort id, int multiplier )
		{
			return (ushort)( id / multiplier );
		}
		
		/// <summary>
		/// Recovers the level as the remainder, e.g. 12003 % 1000 = 3; a level at or above the
		/// multiplier is lost, e.g. 12 * 10 + 15 = 135 reads back as base 13 and level 5.
		/// </summary>
		internal static object CalculateLevel( object id, int multiplier )
		{
			if ( id == null )
			{
				throw new Exception( "id cannot be null" );
			}
			if ( id is int )
			{
				return CalculateLevel( (int) id, multiplier );
			}
			if ( id is uint )
			{
				return CalculateLevel( (uint) id, multiplier );
			}
			if ( id is long )
			{
				return CalculateLevel( (long) id, multiplier );
			}
			if ( id is ulong )
			{
				return CalculateLevel( (ulong) id, multiplier );
			}
			if ( id is short )
			{
				return CalculateLevel( (short) id, multiplier );
			}
			if ( id is ushort )
			{
				return CalculateLevel( (ushort) id, multiplier );
			}
			throw new Exception( "unsupported id type " + id.GetType() );
		}

		/// <summary>
		/// The level is always an int because the remainder's magnitude stays below the int
		/// multiplier; a negative signed id gives a negative remainder.
		/// </summary>
		internal static int CalculateLevel( int id, int multiplier )
		{
			return id % multiplier;
		}

		internal static int CalculateLevel( uint id, int multiplier )
		{
			return (int) ( id % (uint) multiplier );
		}

		internal static int CalculateLevel( long id, int multiplier )
		{
			// The cast to int is lossless since the remainder of a division by an int multiplier
			// is smaller than that multiplier.
			return (int) ( id % multiplier );
		}

		internal static int CalculateLevel( ulong id, int multiplier )
		{
			return (int) ( id % (ulong) multiplier );
		}

		internal static int CalculateLevel( short id, int multiplier )
		{
			return id % multiplier;
		}

		internal static int CalculateLevel( ushort id, int multiplier )
		{
			return id % multiplier;
		}
		
		/// <summary>
		/// Returns both parts in one call; baseId is boxed in the id's own type, e.g. a long id
		/// yields a boxed long, while level is always an int.
		/// </summary>
		internal static void CalculateBaseIdAndLevel( object id, int multiplier, out object baseId, out int level )
		{
			if ( id == null )
			{
				throw new Exception( "id cannot be null" );
			}
			if ( id is int )
			{
				int castBaseId;
				// A typed local is needed because an out argument must match the parameter type
				// exactly and cannot bind to the object baseId.
				CalculateBaseIdAndLevel( (int) id, multiplier, out castBaseId, out level );
				baseId = castBaseId;
				return;
			}
			if ( id is uint )
			{
				uint castBaseId;
				CalculateBaseIdAndLevel( (uint) id, multiplier, out castBaseId, out level );
				baseId = castBaseId;
				return;
			}
			if ( id is long )
			{
				long castBaseId;
				CalculateBaseIdAndLevel( (long) id, multiplier, out castBaseId, out level );
				baseId = castBaseId;
				return;
			}
			if ( id is ulong )
			{
				ulong castBaseId;
				CalculateBaseIdAndLevel( (ulong) id, multiplier, out castBaseId, out level );
				baseId = castBaseId;
				return;
			}
			if ( id is short )
			{
				short castBaseId;
				CalculateBaseIdAndLevel( (short) id, multiplier, out castBaseId, out level );
				baseId = castBaseId;
				return;
			}
			if ( id is ushort )
			{
				ushort castBaseId;
				CalculateBaseIdAndLevel( (ushort) id, multiplier, out castBaseId, out level );
				baseId = castBaseId;
				return;
			}
			throw new Exception( "unsupported id type " + id.GetType() );
		}

		/// <summary>
		/// Each typed overload pairs the matching division and remainder helpers, so both results
		/// agree with how CalculateId packed the id.
		/// </summary>
		internal static void CalculateBaseIdAndLevel( int id, int multiplier, out int baseId, out int level )
		{
			baseId	= CalculateBaseId( id, multiplier );
			level	= CalculateLevel( id, multiplier );
		}

		internal static void CalculateBaseIdAndLevel( uint id, int multiplier, out uint baseId, out int level )
		{
			baseId	= CalculateBaseId( id, multiplier );
			level	= CalculateLevel( id, multiplier );
		}

		internal static void CalculateBaseIdAndLevel( long id, int multiplier, out long baseId, out int level )
		{
			baseId	= CalculateBaseId( id, multiplier );
			level	= CalculateLevel( id, multiplier );
		}

		internal static void CalculateBaseIdAndLevel( ulong id, int multiplier, out ulong baseId, out int level )
		{
			baseId	= CalculateBaseId( id, multiplier );
			level	= CalculateLevel( id, multiplier );
		}

		internal static void CalculateBaseIdAndLevel( short id, int multiplier, out short baseId, out int level )
		{
			baseId	= CalculateBaseId( id, multiplier );
			level	= CalculateLevel( id, multiplier );
		}

		internal static void CalculateBaseIdAndLevel( ushort id, int multiplier, out ushort baseId, out int level )
		{
			baseId	= CalculateBaseId( id, multiplier );
			level	= CalculateLevel( id, multiplier );
		}
		#endregion
	}
}
