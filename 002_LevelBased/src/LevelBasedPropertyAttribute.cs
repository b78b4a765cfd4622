using System;
using System.Collections.Generic;
using System.Reflection;

namespace LevelBased
{
	/// <summary>
	/// Générer la valeur d'une propriété avec le nom de la propriété à lire et la classe d'interpretations 
	/// </summary>
	[AttributeUsage( AttributeTargets.Property, AllowMultiple = false )]
	public class LevelBasedPropertyAttribute : Attribute
	{
		/// <summary>
		/// propriété à lire pour le traitement de l'interpreteur
		/// </summary>
		public string			GenProperty;
		/// <summary>
		/// type de l'interpreteur( <see cref="LevelBased.ILevelBasedInterpreter"/> ) à instancier pour le traitement des propriétés générées
		/// </summary>
		public Type				InterpreterType;
		/// <summary>
		/// type de l'interpreteur( <see cref="LevelBased.ILevelBasedInterpreter"/> ) à instancier pour le traitement des propriétés générées en utilisant son nom (dont le namespace ne serait pas accessible)
		/// </summary>
		public string			InterpreterTypeName;
		/// <summary>
		/// interpreteurs utilisés global.
		/// Permet d'utiliser le même interpreteur pour tous les types traitées
		/// </summary>
		private static readonly Dictionary<Type, ILevelBasedInterpreter>	interpretersByType	= new Dictionary<Type, ILevelBasedInterpreter>();
		/// <summary>
		/// liste des types en cachés en fonction de leurs noms.
		/// cache afin d'éviter de récupérer le type pour chaque interpretations
		/// </summary>
		private static readonly Dictionary<string, Type>					interpreterTypesByName	= new Dictionary<string, Type>();

		#region static
		/// <summary>
		/// Extrait et traite les attributs <see cref="LevelBasedPropertyAttribute"/> de l'instance d'origine vers l'instance en cours de génération 
		/// Ces attributs permettent de préciser une interpretation d'une propriété de type string dont le résultat sera appliqué à la propriété ciblée
		/// Ex: "L * 2/2+5" peut signifier qu'une propriété peut avoir pour valeur le niveau multiplié par 2, divisé par 2 et incrémenté 
		/// </summary>
		/// <param name="origin">instance d'origine</param>
		/// <param name="result">instance modifiée par la méthode</param>
		/// <param name="level">level instancié</param>
		/// <param name="levelMax">niveau max</param>
		internal static void Process<T>( T origin, T result, int level, int levelMax )
		{
			Process( origin, result, level, levelMax, null );
		}
		
		internal static void Process<T>( T origin, T result, int level, int levelMax, ILevelBasedInterpreter interpreter )
		{
			Type					type				= typeof( T );
			HashSet< string >		propertiesSkipped	= new HashSet< string >();
			var						typeAttribute		= LevelBasedEntityAttribute.GetAttribute( type );
			if ( typeAttribute != null )
			{
				propertiesSkipped.Add( typeAttribute.IdentificatorPropertyName );
				propertiesSkipped.Add( typeAttribute.LevelPropertyName );
			}
			
			var properties	= type.GetProperties();
			
			for( int i=0; i<properties.Length; i++ )
			{
				LevelBasedPropertyAttribute	attribute	= (LevelBasedPropertyAttribute) Attribute.GetCustomAttribute( properties[i], typeof( LevelBasedPropertyAttribute ) );
				
				if ( attribute != null )
				{
					PropertyInfo	property	= properties[i];
					ILevelBasedInterpreter	propertyInterpreter	= interpreter;

					if ( string.IsNullOrEmpty( attribute.GenProperty ) ) 
					{
						throw new Exception(  "gen property is null or empty on property '" + property.Name + "' in type " + type );
					}

					if ( propertyInterpreter == null )
					{
						if ( attribute.InterpreterType == null && ( attribute.InterpreterTypeName == null ) ) 
						{
							throw new Exception(  "interpreter type not assigned on property '" + property.Name + "' in type " + type );
						}
						
						var interpreterType	= attribute.InterpreterType ?? 
							( interpreterTypesByName.ContainsKey( attribute.InterpreterTypeName ) ? interpreterTypesByName[ attribute.InterpreterTypeName ] : null );

						if ( interpreterType == null )
						{
							interpreterType = Type.GetType( attribute.InterpreterTypeName );
							if ( interpreterType != null )
							{
								interpreterTypesByName.Add( attribute.InterpreterTypeName, interpreterType );
							}
						}
						
						if ( interpreterType == null )
						{
							foreach( var assembly in AppDomain.CurrentDomain.GetAssemblies() )
							{
								if ( interpreterType != null )
								{
									break;
								}
								foreach( var type2 in assembly.GetTypes() )
								{
									if ( type2.Name != attribute.InterpreterTypeName )
									{
										continue;
									}
									interpreterType	= type2;
									interpreterTypesByName.Add( attribute.InterpreterTypeName, type2 );
									break;
								}
							}	
						}
						
						if ( interpreterType == null )
						{
							if ( attribute.InterpreterType != null )
							{
								throw new Exception(  "interpreter type " + attribute.InterpreterType + " is invalid on property '" + property.Name + "' in type " + type );
							}
							if ( attribute.InterpreterTypeName != null )
							{
								throw new Exception(  "interpreter type name " + attribute.InterpreterTypeName + " is invalid on property '" + property.Name + "' in type " + type );
							}
						}
						
						if ( !interpretersByType.ContainsKey( interpreterType ) )
						{
							var instance	= Activator.CreateInstance( interpreterType );
							if ( instance == null || ! ( instance is ILevelBasedInterpreter ) )
							{
								throw new Exception( "interpreter of type '" + attribute.InterpreterType + " or " + attribute.InterpreterTypeName + "' is not impletements interface " + typeof( ILevelBasedInterpreter ) + " in type " + type );
							}
							interpretersByType.Add( interpreterType, (ILevelBasedInterpreter) instance );
						}
						
						propertyInterpreter	= interpretersByType[ interpreterType ];
					}
					
					if ( propertyInterpreter == null )
					{
						throw new Exception(  "interpreter of type '" + attribute.InterpreterType + "' not found in type " + type );
					}
					
					var 	genProperty	= type.GetProperty( attribute.GenProperty, BindingFlags.Public | BindingFlags.Instance  );
					if ( genProperty == null )
					{
						throw new Exception(  "gen property '" + attribute.GenProperty + "' not found on '" + property.Name + "' in type " + type );
					}
					
					var text		= (string) genProperty.GetValue( origin, null );
					var rawValue	= propertyInterpreter.ExecuteValue( text, level, levelMax );

					var value		= WrapObject( rawValue, property.PropertyType );
					
					genProperty.SetValue( result, string.Empty, null );
					property.SetValue( result, value, null );
				}
				else if ( ! propertiesSkipped.Contains( properties[i].Name ) )
				{
					bool ignoreCopy = Attribute.GetCustomAttribute( properties[i], typeof( LevelBasedIgnoreCopyAttribute ) ) != null;
					
					if( ignoreCopy == false)
					{
						var value		= properties[i].GetValue( origin, null );
						properties[ i ].SetValue( result, value, null );
					}
				}
			}
			
		}
		
		/// <summary>
		/// Complète le type de la valeur de retour d'un <see cref="LevelBased.ILevelBasedInterpreter"/>
		/// <see cref="LevelBased.ILevelBasedInterpreter"/>.ExecuteValue retourne des types spécifiques (<see cref="int"/>, <see cref="double"/>, <see cref="uint"/>)
		/// Les conversions permettent d'allouer des types moins spécifiques.
		/// </summary>
		/// <param name="obj">valeur de retour de <see cref="LevelBased.ILevelBasedInterpreter"/>.ExecuteValue</param>
		/// <param name="propertyType">type de la propriété allouée</param>
		internal static object WrapObject( object obj, Type propertyType )
		{
			if ( propertyType.Equals( typeof( float ) ) )
			{
				if ( obj.GetType().Equals( typeof( double ) ) )
				{
					return (float) (double) obj;
				}
			}
			else if ( propertyType.Equals( typeof( uint ) ) )
			{
				if ( obj.GetType().Equals( typeof( int ) ) )
				{
					return (uint) (int) obj;
				}
			}
			return obj;
		}
		#endregion
	}
}
