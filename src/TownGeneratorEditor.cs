/*
 * Empty MonoBehaviour adding no fields or behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class TownGeneratorEditor : MonoBehaviour
{
}
