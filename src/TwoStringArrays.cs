/*
 * Serializable pair of string arrays that keeps the references it is given.
 */
using System;
using UnityEngine;

[Serializable]
public class TwoStringArrays
{
	public string[] array1;
	public string[] array2;
	
	public TwoStringArrays( string[] arr1, string[] arr2 )
	{
		array1 = arr1;
		array2 = arr2;
	}
}
