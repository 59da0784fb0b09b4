using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BradaNo.Tools {

public static class ReadOnlyCollectionExtensions {
	
	/**
	 * This searches the given collection and returns the index of the first element that matches the pass predicate. If none of the elements match the predicate, a value of -1 is returned.
	 */
	public static int FindIndex<T>(this ReadOnlyCollection< T > collection, Func< T, bool > predicate)
	{
		for( int i = 0; i < collection.Count; i++ )
		{
			if( predicate( collection[i] ) )
			{
				return i;
			}
		}
		
		return -1;
	}

	public static T Random<T>(this ReadOnlyCollection< T > collection)
	{
		if( collection == null || collection.Count == 0 )
		{
			return default( T );
		}
		
		int index = UnityEngine.Random.Range(0, collection.Count);
		
		return collection[index];
	}
	
	public static List< T > RandomSubset<T>(this ReadOnlyCollection< T > collection, int count)
	{
		if( collection.Count < count )
		{
			throw new ArgumentOutOfRangeException( "count > collection.Count" );
		}
		
		List< T > result = new List< T >( count );
		
		for( int n = 0, selected = 0; n < collection.Count && selected < count; n++ )
		{
			int remainingPopulation = collection.Count - n;
			int needed = count - selected;
			
			if( UnityEngine.Random.Range( 0, remainingPopulation ) % remainingPopulation < needed )
			{
				selected++;
				result.Add( collection[n] );
			}
		}
		
		return result;
	}

	public static T Last<T>(this ReadOnlyCollection< T > collection)
	{
		return collection[ collection.Count - 1 ];
	}

}

}
