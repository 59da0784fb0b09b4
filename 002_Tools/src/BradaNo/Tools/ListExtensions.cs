/*
 * Random-order helpers and small utilities for List<T>. All work in place except RandomSubset,
 * which returns a new list. Shuffles and random picks draw from UnityEngine.Random, so they share
 * its global state with the rest of the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BradaNo.Tools {

public static class ListExtensions {

	public static void ShuffleWithSeed<T>(this List< T > list, int seed)
	{
		list.ShuffleRangeWithSeed( 0, list.Count - 1, seed );
	}

	/**
	 * Performs a Fisher-Yates shuffle on elements between `startIndex` and `endIndex`, inclusive on both ends, with a given random seed.
	 */
	public static void ShuffleRangeWithSeed<T>(this List< T > list, int startIndex, int endIndex, int seed)
	{
		// Seeding the global generator makes the shuffle repeatable for a given seed. It also
		// fixes the sequence that every later UnityEngine.Random call sees.
		UnityEngine.Random.seed = seed;
		
		// Walking down from endIndex, each slot i swaps with a random slot in startIndex..i. The
		// integer Range excludes its maximum, hence i + 1. For an empty list endIndex is -1, so
		// the loop does not run.
		for( int i = endIndex; i > startIndex; i-- )
		{
			int j = UnityEngine.Random.Range( startIndex, i  + 1 );
			T tmp = list[ j ];
			list[ j ] = list[ i ];
			list[ i ] = tmp;
		}
	}

	public static void Shuffle<T>(this List< T > list)
	{
		list.ShuffleRange( 0, list.Count - 1 );
	}

	/**
	 * Performs a Fisher-Yates shuffle on elements between `startIndex` and `endIndex`, inclusive on both ends.
	 */
	public static void ShuffleRange<T>(this List< T > list, int startIndex, int endIndex)
	{
		for( int i = endIndex; i > startIndex; i-- )
		{
			int j = UnityEngine.Random.Range( startIndex, i  + 1 );
			T tmp = list[ j ];
			list[ j ] = list[ i ];
			list[ i ] = tmp;
		}
	}

	public static T Random<T>(this List< T > collection)
	{
		if( collection == null || collection.Count == 0 )
		{
			return default( T );
		}
		
		int index = UnityEngine.Random.Range(0, collection.Count);
		
		return collection[index];
	}

	public static List< T > RandomSubset<T>(this List< T > collection, int count)
	{
		if( collection.Count < count )
		{
			throw new ArgumentOutOfRangeException( "count > collection.Count" );
		}

		List< T > result = new List< T >( count );

		// Each element is taken with chance needed / remainingPopulation. Once these are equal,
		// every remaining element is taken, so the result holds exactly count items in their
		// original order. For 5 items and count 2, the first item is taken when Range(0, 5)
		// returns 0 or 1.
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

	public static void Swap<T>(this List< T > collection, int firstIndex, int secondIndex)
	{
		T temp = collection[firstIndex];

		collection[firstIndex] = collection[secondIndex];
		collection[secondIndex] = temp;
	}

	public static T Last<T>(this List< T > collection)
	{
		return collection[ collection.Count - 1 ];
	}

	/**
	 * Removes any element that is a duplicate of a previous element in the list.
	 * Not very efficient.
	 */
	public static int RemoveDuplicates<T>(this List< T > collection)
	{
		if( collection.Count < 2 )
		{
			return 0;
		}
		
		int duplicatesRemoved = 0;
		
		EqualityComparer< T > comparer = EqualityComparer< T >.Default;

		for( int i = 0; i < collection.Count - 1; i++ )
		{
			// Walking j downward means RemoveAt(j) only shifts elements that were already checked.
			// The first occurrence, at i, is the one kept, and the outer bound rereads Count as
			// the list shrinks.
			for( int j = collection.Count - 1; j > i; j-- )
			{
				if( comparer.Equals( collection[i], collection[j] ) )
				{
					collection.RemoveAt( j );
					duplicatesRemoved++;
				}
			}
		}
		
		return duplicatesRemoved;
	}

}

}
