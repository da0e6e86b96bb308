/*
 * Builds an endless track by chaining tile blocks along z, placing each block so its StartPoint
 * sits on the previous block's EndPoint. Set loads the world definition for an id, creates prefab
 * pools once per world id, applies lightmaps, then despawns everything and builds blocks until
 * their combined z length reaches distanceAhead. Each frame UpdateWorld despawns blocks at the
 * front that lie more than distancePast behind the player and appends blocks until the track end
 * is distanceAhead in front. Each placed block fires TilePlaced so its children can reset. The
 * static Instance is set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using Object = UnityEngine.Object;

public class WorldBuilder : MonoBehaviour
{
	
	[SerializeField] private WorldDefData worldDef = null;

	[SerializeField]
	private float distanceAhead = 1000;

	[SerializeField]
	private float distancePast = 200;

	[SerializeField]
	private float startBackwardOffset = 20;
	
	public SpawnPool worldBlocksPool;

	[SerializeField]
	private Transform worldRoot;

	[SerializeField]
	private Transform playerTransform;


	private int currentWorld;

	public Transform PlayerTransform
	{
		get { return playerTransform; }
	}

	List<WorldTileBlock> worldObjects;

	/// <summary>
	/// Ordered oldest first: the front is despawned and new blocks are added at the back.
	/// </summary>
	LinkedList<WorldTileBlock> blockList;

	/// <summary>
	/// End point of the newest block in world space, which is where the next block's StartPoint
	/// goes.
	/// </summary>
	private Vector3 latestPoint;
	private Vector3 latestPointCloud;

	private Vector3 prevPos;

	private static WorldBuilder _instance;

	public static WorldBuilder Instance
	{
		get { return _instance; }
	}

	void Awake ()
	{
		_instance = this;
		worldObjects = new List<WorldTileBlock>();
		blockList = new LinkedList<WorldTileBlock>();

	}

	void Update()
	{
		UpdateWorld();
	}

	/// <summary>
	/// Records, per world id, whether prefab pools have been created; Set adds the key before
	/// PrepareWorld reads it.
	/// </summary>
	private Dictionary<int, bool> pooledWorlds = new Dictionary<int, bool>(); 

	void PrepareWorld()
	{
		if (worldBlocksPool != null)
		{
			worldBlocksPool.DespawnAll();
		}

		if (blockList != null)
		{
			blockList.Clear();
		}
		
		
		if (worldDef != null)
		{
			// The flag stops the same tile prefabs from being registered with the pool again when
			// a world is loaded a second time.
			if (!pooledWorlds[currentWorld])
			{
				foreach (WorldDefData.WorldElement elem in worldDef.Elements)
				{
					CreatePrefabPool(elem.tileBlock.transform);
				}
				pooledWorlds[currentWorld] = true;
			}	
			worldDef.ApplyLightmap();
		}
		

		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Returns the first element, in list order, whose probability is at least a uniform random
	/// value. With probabilities 0.3 then 0.8, a roll of 0.5 picks the second. If none qualifies, a
	/// uniform pick from all elements is used; with no world definition it returns null.
	/// </summary>
	WorldDefData.WorldElement GetRandomeElement()
	{
		float random = UnityEngine.Random.Range(0f, 1f);

		if(worldDef == null)
		{
			return null;
		}
		
		foreach (WorldDefData.WorldElement elem in worldDef.Elements)
		{
			if (elem.probability >= random)
			{
				return elem;
			}
		}

		return worldDef.Elements[UnityEngine.Random.Range(0, worldDef.Elements.Count)];
	}


	void InitWorld()
	{
		// With the default offset of 20 the first block's StartPoint is placed at z = -20,
		// slightly behind the origin.
		Vector3 pos = Vector3.zero - startBackwardOffset * Vector3.forward;
		float totalLength = 0;

		

		while (totalLength < distanceAhead)
		{
			WorldDefData.WorldElement block = GetRandomeElement();
			if (block == null)
			{
				return;
			}

			Transform elem = worldBlocksPool.Spawn(block.tileBlock);
			WorldTileBlock controller = elem.GetComponent<WorldTileBlock>();

			elem.SetParent(worldRoot);
			// Subtracting StartPoint's local offset lines the block's StartPoint up with pos.
			elem.position = pos - controller.StartPoint.localPosition;

			latestPoint = elem.position + controller.EndPoint.localPosition;

			pos.z = controller.EndPoint.position.z;

			// Only the z extent counts toward distanceAhead, whatever the blocks' x or y offsets.
			totalLength += Mathf.Abs(controller.EndPoint.position.z - controller.StartPoint.position.z);

			worldObjects.Add(controller);
			blockList.AddLast(controller);
			controller.TilePlaced();
		}
	}

	internal void Set(int currentWorldId)
	{
		// Definitions are loaded from Resources by the name "W" followed by the id, so world 3
		// loads "W3".
		worldDef = Resources.Load<WorldDefData>("W" + currentWorldId);
		currentWorld = currentWorldId;
		if (!pooledWorlds.ContainsKey(currentWorld))
		{
			pooledWorlds.Add(currentWorld, false);
		}

		PrepareWorld();
	    
		ClearAndBuild();
	}

	void UpdateWorld()
	{
		float totalLength = 0;


		int spawned = 0;
		//Despawn
		WorldTileBlock blockToDepsawn = blockList.First.Value;
		// A block is despawned once its end plus distancePast is behind the player; with end z 100
		// and distancePast 200, this happens when the player passes z 300.
		while ((blockToDepsawn.transform.position.z + blockToDepsawn.EndPoint.localPosition.z) + distancePast < playerTransform.position.z)
		{

			var bl = blockList.First;

			worldBlocksPool.Despawn(bl.Value.transform, worldBlocksPool.transform);
			blockList.RemoveFirst();
			
			blockToDepsawn = blockList.First.Value;
		}


		

		// Appends blocks until the track end is at least distanceAhead in front of the player, so
		// a fast jump may add several blocks in one frame.
		while (latestPoint.z - playerTransform.position.z < distanceAhead)
		{
			WorldDefData.WorldElement block = GetRandomeElement();

			Transform item = worldBlocksPool.Spawn(block.tileBlock);

			WorldTileBlock controller = item.GetComponent<WorldTileBlock>();


			item.SetParent(worldRoot);
			item.position = latestPoint - controller.StartPoint.localPosition;
			latestPoint = item.position + controller.EndPoint.localPosition;

		
			
			
			totalLength += Mathf.Abs(controller.EndPoint.position.z - controller.StartPoint.position.z);
			blockList.AddLast(controller);

			spawned++;
			controller.TilePlaced();

		}
	}

	public void ClearAndBuild()
	{
		foreach (WorldTileBlock block in blockList)
		{
			worldBlocksPool.Despawn(block.transform, worldBlocksPool.transform);
		}
		blockList.Clear();
		InitWorld();
	}

	private void CreatePrefabPool(Transform prefab)
	{
		PrefabPool prefabPool = new PrefabPool(prefab);
		// Each tile prefab gets 7 preloaded instances when its pool is created.
		prefabPool.preloadAmount = 7;
		worldBlocksPool.CreatePrefabPool(prefabPool);
	}
}
