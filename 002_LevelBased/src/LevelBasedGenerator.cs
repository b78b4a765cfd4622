/*
 * Expands one origin instance into per-level instances and exposes the id packing to callers.
 * Generate reads the origin's level property as the highest level and builds one new instance for
 * each level from 1 up to it. For each instance, LevelBasedEntityAttribute.Process sets the packed
 * id and the level, and LevelBasedPropertyAttribute.Process fills the remaining properties. The
 * CalculateX methods look up the class marker, throw when it is absent, and pass the class's
 * multiplier to the matching LevelBasedEntityAttribute helper.
 */
using System;
using System.Collections.Generic;

namespace LevelBased
{
	/// <summary>
	/// Generateur
	/// </summary>
	public static class LevelBasedGenerator 
	{
		public static List<T> Generate<T>( T origin ) 
		{	
			List<T> results		= new List<T>();
			Type	type		= typeof( T );
			var		attribute	= LevelBasedEntityAttribute.GetAttribute( type );
			
			if ( attribute == null )
			{
				throw new Exception( typeof( LevelBasedEntityAttribute ) + " not found on class " + type );
			}
			
			// Origin level 3 yields three instances with levels 1, 2 and 3; a level of 0 or below
			// yields an empty list.
			int levelMax	= LevelBasedEntityAttribute.ExtractValue<int>( type, attribute.LevelPropertyName, origin );
			
			for( int level=1; level<=levelMax; level++ )
			{
				// Needs a public parameterless constructor on T.
				var result		= Activator.CreateInstance<T>();
				
				// Id and level are set first; the property pass then skips those two names, so the
				// origin's values do not overwrite them.
				LevelBasedEntityAttribute.Process( origin, result, level );
				LevelBasedPropertyAttribute.Process( origin, result, level, levelMax );
				
				results.Add( result );
			}
			
			return	results;
		}
		
		public static object CalculateId<T>( object baseId, int level )
		{
			return CalculateId( typeof( T ), baseId, level );
		}
		
		/// <summary>
		/// The boxed type of the result follows baseId's runtime type, so pass baseId boxed in the
		/// id property's own type.
		/// </summary>
		public static object CalculateId( Type type, object baseId, int level )
		{
			var attribute	= LevelBasedEntityAttribute.GetAttribute( type );
			
			if ( attribute == null )
			{
				throw new Exception( typeof( LevelBasedEntityAttribute ) + " not found on class " + type );
			}
			
			return LevelBasedEntityAttribute.CalculateId( baseId, attribute.IdentificatorMultiplier, level );
		}
		
		public static object CalculateBaseId<T>( object id )
		{
			return CalculateBaseId( typeof( T ), id );
		}
		
		public static object CalculateBaseId( Type type, object id )
		{
			var attribute	= LevelBasedEntityAttribute.GetAttribute( type );
			
			if ( attribute == null )
			{
				throw new Exception( typeof( LevelBasedEntityAttribute ) + " not found on class " + type );
			}
			
			return LevelBasedEntityAttribute.CalculateBaseId( id, attribute.IdentificatorMultiplier );
		}
		
		public static object CalculateLevel<T>( object id )
		{
			return CalculateLevel( typeof( T ), id );
		}
		
		public static object CalculateLevel( Type type, object id )
		{
			var attribute	= LevelBasedEntityAttribute.GetAttribute( type );
			
			if ( attribute == null )
			{
				throw new Exception( typeof( LevelBasedEntityAttribute ) + " not found on class " + type );
			}
			
			return LevelBasedEntityAttribute.CalculateLevel( id, attribute.IdentificatorMultiplier );
		}
		
		public static void CalculateBaseIdAndLevel<T>( object id, out object baseId, out int level )
		{
			CalculateBaseIdAndLevel( typeof( T ), id, out baseId, out level );
		}
		
		public static void CalculateBaseIdAndLevel( Type type, object id, out object baseId, out int level )
		{
			var attribute	= LevelBasedEntityAttribute.GetAttribute( type );
			
			if ( attribute == null )
			{
				throw new Exception( typeof( LevelBasedEntityAttribute ) + " not found on class " + type );
			}
			
			LevelBasedEntityAttribute.CalculateBaseIdAndLevel( id, attribute.IdentificatorMultiplier, out baseId, out level );
		}
	}
}
