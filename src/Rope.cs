/*
 * Holds a rope's two end transforms and its width; UpdatePos stores their positions as offsets
 * from a given pivot.
 */
using UnityEngine;
using System;
[System.Serializable]
public class Rope {
public virtual void init (Transform f,Transform t,float w ){
fromT=f;
toT=t;
width=w;
}public virtual void UpdatePos (Vector3 pivot ){
from=fromT.position-pivot;
to=toT.position-pivot;
}
public Vector3 from;
public Vector3 to;
public float width;
public Transform fromT=null;
public Transform toT=null;
}
