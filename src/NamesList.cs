/*
 * Parses newline-separated text into names and returns one at random.
 */
using System;
using UnityEngine;

[Serializable]
public class NamesList {
	public string[] names;

	public virtual void Init(string text){
		string[] lines = text.Split(new char[1]{'\n'});
		names = new string[lines.Length-3];
		for( int i = 0; i < names.Length; i++ ){
			names[i] = lines[i+1].TrimEnd(new char[]{' ','\r'});
		}
	}

	public virtual string Get(){
		return names[UnityEngine.Random.Range(0,names.Length)];
	}
}
