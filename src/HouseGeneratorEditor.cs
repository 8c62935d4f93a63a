/*
 * An empty serializable component with no fields, methods or behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class HouseGeneratorEditor : MonoBehaviour {
}
