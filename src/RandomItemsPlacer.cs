/*
 * Each time this component is enabled, every task gets its pool by name, despawns the objects it
 * placed before, and spawns one randomly chosen prefab at each of its positions. Each spawned
 * object is parented to its position with zeroed local position and rotation and unit scale.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class RandomItemsPlacer : MonoBehaviour
{
	[System.Serializable]
	public class PlacerDataTask
	{
		public GameObject[] ObjectsToPlace = null;
		public Transform[] PositionsToPlace = null;
		public string PoolName = null;
		[HideInInspector]
		public List<Transform> placedObjects = null;

		/// <summary>
		/// Set by the outer SpawnRandomly just before the task's own SpawnRandomly uses it for
		/// despawning and spawning.
		/// </summary>
		public SpawnPool pool = null;


		private void AddToPlacedObjects(Transform t)
		{
			if (placedObjects == null)
			{
				placedObjects = new List<Transform>();
			}
			placedObjects.Add(t);
		}

		void DespawnPlaced()
		{
			// On the first run the list is null, so nothing is despawned; afterwards the list is
			// cleared so that no object is despawned twice.
			if (placedObjects != null && placedObjects.Count > 0)
			{
				foreach (Transform trans in placedObjects)
				{
					pool.Despawn(trans);
				}
				placedObjects.Clear();
			}
		}

		public void SpawnRandomly()
		{
			DespawnPlaced();
			foreach (Transform t in PositionsToPlace)
			{
				// The integer Random.Range excludes its upper bound, so each prefab has an equal
				// chance, drawn separately at each position.
				GameObject prefabToSpawn = ObjectsToPlace[UnityEngine.Random.Range(0, ObjectsToPlace.Length)];
		
				Transform spawned = pool.Spawn(prefabToSpawn);
				spawned.SetParent(t);
				spawned.localPosition = Vector3.zero;
				spawned.localRotation = Quaternion.identity;
				spawned.localScale = Vector3.one;
				AddToPlacedObjects(spawned);
			}
		}
	}


	public PlacerDataTask[] placerTasks = null;


    // Use this for initialization
    void Awake () {
        
    }
	
	// Use this for initialization
	void Start () {

    }

	void OnEnable()
	{
		SpawnRandomly();
	}

	void SpawnRandomly()
	{
		foreach (PlacerDataTask t in placerTasks)
		{
			// The pool is looked up again on every enable, so a task follows whatever pool is
			// registered under PoolName at that moment.
			SpawnPool pool = PoolManager.Pools[t.PoolName];
			t.pool = pool;
			t.SpawnRandomly();	
		}
	}
}
