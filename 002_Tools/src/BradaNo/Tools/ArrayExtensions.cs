using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.ObjectModel;

namespace BradaNo.Tools {

public static class ArrayExtensions {

	public static bool Contains<T>(this T[] array, T value)
	{
		return( ( Array.IndexOf( array, value ) == -1 ) ? false : true );
	}

	public static int IndexOf<T>(this T[] array, T value)
	{
		return Array.IndexOf( array, value );
	}

	public static int FindIndex<T>(this T[] array, Predicate<T> match)
	{
		return Array.FindIndex( array, match );
	}

	/**
	 * Returns the elements of this array starting at index `startIndex`.
	 */
	public static T[] SubArray<T>(this T[] array, int startIndex)
	{
		return SubArray( array, startIndex, array.Length - 1 );
	}

	/**
	 * Returns the elements of this array in the indicies between `startIndex` and `endIndex`, inclusive on both ends.
	 */
	public static T[] SubArray<T>(this T[] array, int startIndex, int endIndex)
	{
		int length = endIndex - startIndex + 1;
		T[] result = new T[ length ];

		Array.Copy( array, startIndex, result, 0, length );

		return result;
	}

	/**
	 * Sorts the elements in this array.
	 */
	public static void Sort<T>(this T[] array)
	{
		Array.Sort( array );
	}

	/**
	 * Returns a read-only ReadOnlyCollection<T> wrapper for this array.
	 */
	public static ReadOnlyCollection<T> AsReadOnly<T>(this T[] array)
	{
		return Array.AsReadOnly( array );
	}

	/**
	 * Removes any null object from the array.
	 */
	public static T[] RemoveNullEntries<T>(this T[] array) where T : class
	{
		int count = 0;
		for( int i = 0; i < array.Length; i++ )
		{
			if( !EqualityComparer< T >.Default.Equals( array[i], null ) )
			{
				// Count up the number of objects that are non-null.
				count++;
			}
		}

		if( count == array.Length )
		{
			// Array has no null objects, return it.
			return array;
		}

		// Copy the non-null elements into a new array.
		T[] output = new T[ count ];
		
		int newArrayIndex = 0;
		for( int i = 0; i < array.Length; i++ )
		{
			if( !EqualityComparer< T >.Default.Equals( array[i], null ) )
			{
				output[ newArrayIndex++ ] = array[i];
			}
		}
		
		return output;
	}

	public static void RemoveAt<T>(ref T[] array, int index)
	{
		T[] newArray = new T[ array.Length - 1 ];
		for( int i = 0; i < index; i++ )
		{
			newArray[i] = array[i];
		}

		for( int i = index; i < array.Length - 1; i++ )
		{
			newArray[i] = array[i + 1];
		}

		array = newArray;
	}

	public static T Last<T>(this T[] array)
	{
		return array[ array.Length - 1 ];
	}

	public static T Last<T>(ref T[] array)
	{
		return array[ array.Length - 1 ];
	}

	public static T Random<T>(this T[] array)
	{
		if( array == null || array.Length == 0 )
		{
			return default( T );
		}
		
		int index = UnityEngine.Random.Range(0, array.Length);
		
		return array[index];
	}

}

}
