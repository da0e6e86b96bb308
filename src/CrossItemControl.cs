/*
 * Slides itemToMove along the line from startPoint to stopPoint, with its position driven by how
 * close the player's z is to the midpoint of that line. Each enable picks a random offset, so
 * items do not line up the same way every time.
 */
using UnityEngine;
using UniRx;
public class CrossItemControl : MonoBehaviour
{

    #region Public Fields

    #endregion

    #region Private Fields

	[SerializeField]
	private Transform startPoint;
	
	[SerializeField]
	private Transform stopPoint;
	
	[SerializeField]
	private GameObject itemToMove;

	[SerializeField]
	private float distanceKoeff = 2;

	[SerializeField]
	private float vehicleSize = 10;

    private float offset;

	private Transform player;
    #endregion

    #region Unity Callbacks

	void Awake()
	{
		// The player comes from the WorldBuilder singleton, so that builder's Awake must already
		// have run.
		player = WorldBuilder.Instance.PlayerTransform;
	}

	void Start()
	{
		if (player == null)
		{
			Debug.LogError("Player is null?");
		}
	}

	void CheckAndMove()
	{
	}

	void OnEnable()
	{
		
		// The integer roll gives 0 to 99, so values above 50 (49 of the 100) give an offset
		// between vehicleSize and 3*vehicleSize, and the rest give one between -3*vehicleSize and
		// -vehicleSize.
		offset = UnityEngine.Random.Range(0, 100) > 50 ? UnityEngine.Random.Range(vehicleSize, 3*vehicleSize) : UnityEngine.Random.Range(-3*vehicleSize, -vehicleSize);
	}

	// Update is called once per frame
	void Update ()
	{
		Vector3 startPos = startPoint.position;
		Vector3 stopPos = stopPoint.position;
		float distance = (stopPos-startPos).magnitude;

		Vector3 halfPoint = startPos + (stopPos - startPos) * 0.5f;

		Vector3 playerPos = player.position;

		// The item moves only while the player is before the start by less than
		// distance*distanceKoeff and within that range of the midpoint.
		if (playerPos.z < startPos.z + distance*distanceKoeff)
		{
			if((playerPos-halfPoint).magnitude < distance*distanceKoeff)
			{
				// With distance 10 and distanceKoeff 2, a player 20 units short of the midpoint
				// gives dd = 0.5 - 20/20 = -0.5. When the player reaches the midpoint's z, dd
				// becomes 0.5, which puts the item at the midpoint plus offset.
				float dd = 0.5f - (halfPoint.z - playerPos.z) / (distance * distanceKoeff);
				itemToMove.transform.position = startPos + (stopPos - startPos).normalized * (distance * dd + offset);
			}
		}
	}

	void OnDisable()
	{
	}
    #endregion

    #region Private Methods

    #endregion
}
