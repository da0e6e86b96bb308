/*
 * Each time the parent tile block is placed, this rolls a percentage chance and checks distance,
 * then either hides rootObject or respawns a random car from the named pool under it. On a spawn
 * it also resets the rigidbody to kinematic and at rest, restores position, rotation and scale,
 * and picks a new speed. Update slides the object along movingVector while rootObject is active.
 * Any trigger entry launches the body, and 300 ms later it emits particles, shrinks the car to
 * zero and stops the body. The pool named by CarPoolName has to exist by the time Awake runs.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UniRx;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;

public class CrashingObstacle : MonoBehaviour
{

    #region Public Fields

	[SerializeField]
	private float explForce = 30f;

	[SerializeField]
	private Vector3 explDirection = new Vector3(0, 0.2f, 0.5f);

	[SerializeField]
	private float speedMin = 2;

	[SerializeField]
	private float speedMax = 5;

	[SerializeField]
	private float minDistance = 100;

	[SerializeField]
	private float probability = 25;

	[SerializeField]
	private ParticleSystem ptExplosion;

	[SerializeField]
	private Transform objToExplode;

	[SerializeField]
	private Vector3 carPrefabRotation = new Vector3(0, 180, 0);

	[SerializeField]
	private Rigidbody body;
    #endregion

    #region Private Fields

	private Quaternion initialRot;
	

	[SerializeField]
	private Vector3 movingVector;

	[SerializeField]
	private GameObject rootObject;

	[SerializeField]
	private WorldTileBlock parentTileBlock;

	[SerializeField]
	private string CarPoolName;

	private Vector3 startPoint;

	private float speed;

	private SpawnPool carPool;
    #endregion

    #region Unity Callbacks

	// Use this for initialization
	void Awake () {
		
		// Kept so each placement can restore the car's rotation after an explosion has spun it.
		initialRot = Quaternion.Euler(carPrefabRotation);
		startPoint = transform.localPosition;
		// The subscription is what drives placement; OnWorldPlaced runs each time
		// WorldTileBlock.TilePlaced fires.
		parentTileBlock.PlacedInTheWorldAsObservable().Subscribe(OnWorldPlaced);

		carPool = PoolManager.Pools[CarPoolName];
	}


	private void SpawnRandomCar()
	{
		if (objToExplode != null)
		{
			// Returns the previous car to the pool before a new one is picked, so a block reused
			// by the pool never holds two cars.
			carPool.Despawn(objToExplode);
			objToExplode = null;
		}
		var prefabs = carPool.prefabPools;

		// The pool dictionary's values are copied into a list so that one can be picked by index.
		List<PrefabPool> list = new List<PrefabPool>(prefabs.Values);

		// The integer Random.Range excludes its upper bound, so every prefab in the pool is
		// equally likely.
		Transform prefabToSpawn = list[UnityEngine.Random.Range(0, list.Count)].prefab;

		
		Transform spawned = carPool.Spawn(prefabToSpawn);
		spawned.SetParent(rootObject.transform);
		spawned.localPosition = Vector3.zero;
		spawned.localRotation = Quaternion.Euler(carPrefabRotation);
		objToExplode = spawned;
	}
	
	void Start ()
	{
		
	}

	void OnWorldPlaced(Unit x)
	{
		// With probability 25, a roll between 0 and 100 passes about a quarter of the time.
		bool prob = UnityEngine.Random.Range(0f, 100f) <= probability;
		// Blocks whose world z is below minDistance, or that fail the roll, get no car, and
		// rootObject is deactivated.
		if (transform.position.z < minDistance || !prob)
		{
			rootObject.SetActive(false);
			return;
		}

		SpawnRandomCar();
		rootObject.SetActive(true);
		
		body.isKinematic = true;
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		body.Sleep();

		speed = UnityEngine.Random.Range(speedMin, speedMax);
		// A zero start point is treated as not yet captured, so the current local position is
		// taken as the start instead.
		if (startPoint.sqrMagnitude == 0)
		{
			startPoint = transform.localPosition;
		}
		transform.localPosition = startPoint;
		transform.localRotation = Quaternion.identity;

		// Scale is restored here because SimpleExplode tweens the car's scale down to 0.
		objToExplode.localScale = Vector3.one;
		objToExplode.localRotation = initialRot;
	}


	void SimpleExplode()
	{
		body.isKinematic = false;
		// VelocityChange applies the force as an instant velocity regardless of mass, here
		// explDirection times explForce.
		body.AddForce(explDirection * explForce, ForceMode.VelocityChange);
		body.AddTorque(UnityEngine.Random.insideUnitSphere * 20, ForceMode.VelocityChange);
		// The delay lets the car fly briefly before the particles burst and the shrink tween
		// starts.
		Observable.Timer(TimeSpan.FromMilliseconds(300)).Subscribe((a) =>
		{
			ptExplosion.Emit(50);
			objToExplode.DOScale(0, 0.2f);
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
			body.isKinematic = true;
			body.Sleep();
		});
	}

	// Update is called once per frame
	void Update ()
	{
		if (rootObject.activeSelf)
		{
			// The move is in world space, and speed stays as it was chosen at the last placement.
			transform.position = transform.position + movingVector * speed * Time.deltaTime;
		}
	}

	private void OnTriggerEnter(Collider c)
	{
		Debug.LogWarning("Exp trigger with: "+c.name);
		SimpleExplode();
	}
    #endregion

   


    #region Private Methods

    #endregion
}
