/*
 * Reflection-based helpers that render objects and lists as text for trace messages; each returns
 * null for null input.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Intuit.Jalrato.Map.Core.Tracing
{
	public class TraceUtils
	{
		public static String ToString( object obj )
		{
			StringBuilder sb = null;

			if ( obj != null )
			{
				try
				{
					sb = new StringBuilder( "{" );
					Type type = obj.GetType();
					// Non-const static fields come first, then instance fields, as {name=value,
					// ...}: fields a=1 and b="x" give {a=1, b=x}. Private fields declared on base
					// classes are not returned.
					FieldInfo[] staticFields = type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
					foreach ( FieldInfo info in staticFields )
					{
						if ( !info.IsLiteral )
						{
							if ( sb.Length > 1 )
								sb.Append(", ");
							sb.AppendFormat( "{0}={1}", info.Name, info.GetValue( null ) );
						}
					}

					FieldInfo[] instanceFields = type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
					foreach ( FieldInfo info in instanceFields )
					{
						if ( sb.Length > 1 )
							sb.Append(", ");
						
						sb.AppendFormat( "{0}={1}", info.Name, info.GetValue( obj ) );
					}
					sb.Append( "}" );
				}
				catch ( Exception exception )
				{
					// On a reflection error the partial text is still returned, without its
					// closing brace.
					Console.WriteLine( "Exception : {0}", exception.ToString() );
				}
			}

			if ( sb == null )
				return null;
			else
				return sb.ToString();
		}

		public static String ToString<L,T>( L list ) where L : IList<T>
		{
			StringBuilder sb = null;

			if ( list != null )
			{
				sb = new StringBuilder( "[" );
				
				foreach( T item in list )
				{
					if ( sb.Length > 1 )
						sb.Append(", ");

					// IndexOf finds the first match, so duplicates repeat an index: [5, 5] prints
					// [0=5, 0=5].
					sb.Append( String.Format( "{0}={1}", list.IndexOf( item ), item ) );
				}
				sb.Append( "]" );

			}

			if ( sb == null )
				return null;
			else
				return sb.ToString();
		}

		/// <summary>
		/// Like the list overload but without indexes; an empty sequence gives [], and both type
		/// arguments must be written because T cannot be inferred.
		/// </summary>
		public static String EnumerableToString<L,T>( L list ) where L : IEnumerable<T>
		{
			StringBuilder sb = null;

			if ( list != null )
			{
				sb = new StringBuilder( "[" );
				
				foreach( T item in list)
				{
					if ( sb.Length > 1 )
						sb.Append(", ");

					sb.Append( (object) item );
				}
				sb.Append( "]" );

			}

			if ( sb == null )
				return null;
			else
				return sb.ToString();
		}
	}
}
