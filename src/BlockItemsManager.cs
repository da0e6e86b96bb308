using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using Zenject;

/// <summary>
/// Both Unity callbacks are empty; this component does nothing as shown.
/// </summary>
public class BlockItemsManager : MonoBehaviour
{
	#region Injects

	#endregion
	#region Unity Callbacks

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	#endregion
}
