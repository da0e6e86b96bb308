/*
 * Moves the object each frame along movingVector at a speed drawn from speedMin to speedMax. Each
 * enable re-rolls the speed and snaps the object back to its starting local position with identity
 * rotation.
 */
using UnityEngine;

public class MovingCar : MonoBehaviour
{

    #region Public Fields

	[SerializeField]
	private float speedMin = 2;

	[SerializeField]
	private float speedMax = 5;
    #endregion

    #region Private Fields

	[SerializeField]
	private Vector3 movingVector;


	private Vector3 startPoint;

	private float speed;
    #endregion

    #region Unity Callbacks

	void Awake()
	{
		// This capture runs once, so later enables reset to the position the object had when it
		// first woke.
		startPoint = transform.localPosition;
	}

	void Start ()
	{
		
	}

	void OnEnable()
	{
		speed = UnityEngine.Random.Range(speedMin, speedMax);
		// A zero start point is treated as not captured, so the current local position is taken as
		// the start instead.
		if (startPoint.sqrMagnitude == 0)
		{
			startPoint = transform.localPosition;
		}
		transform.localPosition = startPoint;
		transform.localRotation = Quaternion.identity;
	}

	// Update is called once per frame
	void Update ()
	{
		transform.position = transform.position + movingVector * speed * Time.deltaTime;
	}
    #endregion

    #region Private Methods

    #endregion
}
