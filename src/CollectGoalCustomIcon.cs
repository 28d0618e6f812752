/*
 * Marks a goal prefab whose icon is replaced by customIconPrefab.
 */
using UnityEngine;

public class CollectGoalCustomIcon : MonoBehaviour
{
	public GameObject customIconPrefab; 
}
