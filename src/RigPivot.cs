/*
 * Declares an empty MonoBehaviour that adds no fields or behaviour of its own.
 */
using UnityEngine;
using System;
[System.Serializable]
public class RigPivot : MonoBehaviour {
}
