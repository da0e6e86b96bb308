/*
 * Marks a tile's StartPoint and EndPoint, which WorldBuilder uses for chaining, and publishes a
 * signal each time the tile is placed. In the editor, OnValidate fills empty points with the first
 * child Transform, in hierarchy order and including the tile itself, whose lowercase name contains
 * "start" or "end".
 */
using UniRx;
using UnityEngine;

public class WorldTileBlock : MonoBehaviour
{
	public Transform StartPoint;
	public Transform EndPoint;

	private Subject<Unit> PlacedInTheWorld = new Subject<Unit>();

	public void TilePlaced()
	{
		PlacedInTheWorld.OnNext(Unit.Default);
	}

	public IObservable<Unit> PlacedInTheWorldAsObservable()
	{
		// The subject is returned directly, so subscribers get every later TilePlaced call but
		// none made before they subscribed.
		return PlacedInTheWorld;
	}

	private void OnValidate()
	{
		Transform[] transforms = GetComponentsInChildren<Transform>();
		foreach (Transform transform in transforms)
		{
			if (StartPoint == null)
			{
				if (transform.name.ToLower().Contains("start"))
				{
					StartPoint = transform;
				}
			}

			if (EndPoint == null)
			{
				if (transform.name.ToLower().Contains("end"))
				{
					EndPoint = transform;
				}
			}
		}

		
		
	}
}
