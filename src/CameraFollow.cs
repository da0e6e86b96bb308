/*
 * Keeps a camera trailing a target transform at a per-mode offset and rotation, easing position
 * with SmoothDamp and rotation with Lerp. SetCameraMode switches modes with easing, while
 * ForceToMode snaps there at once. When the injected GamePlayManager's state stream reports Menu,
 * the camera is forced back to Default. CameraUpdateMode picks which of Update, LateUpdate or
 * FixedUpdate runs the step, so each tick moves the camera once.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public class CameraFollow: MonoBehaviour
{	
	[SerializeField] private Transform targetPlayer;
	private Transform camTrans;
	
	/// <summary>
	/// SmoothDamp stores its velocity here between frames. It has to persist as a field, or the
	/// damping would restart from rest on every call.
	/// </summary>
	private Vector3 camVelocity;
	[SerializeField] private Vector3 camPlayerOffset = new Vector3(0f, 10f, -20f);
	[SerializeField] private Vector3 camPlayerRotation = new Vector3(14.534f, 0f, 0f);

	[Inject] private GamePlayManager manager;

	public CameraModeParams DefaultMode;
	public CameraModeParams FocusOnDeathMode;
	public CameraModeParams FocusOnWin;

	protected CameraModes cameraMode = CameraModes.Default;
	
	[Serializable]
	public class CameraModeParams
	{
		public Vector3 camPlayeroffset = new Vector3(0f, 10f, -20f);
		public Vector3 camPlayerRotation = new Vector3(-40f, 0f, 0f);
		public float rotationSmoothTime = 3f;
		public float positionSmoothTime = 2f;
	}

	public enum CameraModes
	{
		Default,
		FocusOnDeath,
		FocusOnWin
	}

	public enum UpdateMode
	{
		Update,
		LateUpdate,
		FixedUpdate
	}

	public UpdateMode CameraUpdateMode = UpdateMode.LateUpdate;

	private void Awake() {
		camTrans = GetComponent<Transform>();
	}

	public void SetCameraMode(CameraModes newCamMode)
	{
		cameraMode = newCamMode;
	}

	
	void Start()
	{
		manager.StateChangeAsObservable().Subscribe(OnManagerStateChange);
	}

	void OnManagerStateChange(GamePlayManager.State newState)
	{
		switch (newState)
		{
			case GamePlayManager.State.Menu:
				ForceToMode(CameraModes.Default);
				break;
		}
	}

	private void Update() {
		if (CameraUpdateMode == UpdateMode.Update) {
			OnUpdate();
		}
	}

	private void LateUpdate() {
		if (CameraUpdateMode == UpdateMode.LateUpdate) {
			OnUpdate();
		}
	}

	private void FixedUpdate() {
		if (CameraUpdateMode == UpdateMode.FixedUpdate) {
			OnUpdate();
		}
	}

	private void OnUpdate()
	{
		var currPlayerOffset = camPlayerOffset;
		var currPlayerRotation = camPlayerRotation;

		var mode = DefaultMode;
		
		// CameraModeParams is a class, so mode refers to DefaultMode itself. These debug-option
		// writes change DefaultMode's stored height and pitch, not a copy.
		if (SROptions.Current.isEnabled)
		{
			mode.camPlayeroffset.y = SROptions.Current.camPosY;
			mode.camPlayerRotation.x = SROptions.Current.camRotX;
		}
		
		// Default has no case because mode already holds DefaultMode.
		switch (cameraMode)
		{
			case CameraModes.FocusOnDeath:
				mode = FocusOnDeathMode;
				break;
			case CameraModes.FocusOnWin:
				mode = FocusOnWin;
				break;
		}

		currPlayerOffset = mode.camPlayeroffset;
		currPlayerRotation = mode.camPlayerRotation;
		
		// The offset is added in world axes and is not rotated with the target, so turning the
		// target does not swing the camera around it.
		var playerPosition = targetPlayer.position + currPlayerOffset;

		camTrans.position = Vector3.SmoothDamp(camTrans.position, playerPosition, ref camVelocity, mode.positionSmoothTime);

		// For example, at 60 frames per second and a rotationSmoothTime of 3, each frame covers
		// about 0.0056 of the remaining angle.
		var rot = Quaternion.Euler(currPlayerRotation);
		// Each frame closes a deltaTime / rotationSmoothTime share of the gap, so a larger
		// rotationSmoothTime turns more slowly.
		camTrans.rotation = Quaternion.Lerp(camTrans.rotation, rot, Time.deltaTime / mode.rotationSmoothTime);
	}

	public void ForceToMode( CameraModes mode ) {
		SetCameraMode( mode );

		var forSetMode = DefaultMode;
		switch (cameraMode)
		{
			case CameraModes.FocusOnDeath:
				forSetMode = FocusOnDeathMode;
				break;
			
		}
		
		var currPlayerOffset = forSetMode.camPlayeroffset;
		var currPlayerRotation = forSetMode.camPlayerRotation;

		var playerPosition = targetPlayer.position + currPlayerOffset;

		// Position and rotation are assigned directly with no smoothing, so the next OnUpdate
		// starts from the exact target pose.
		camTrans.position = playerPosition;
		var rot = Quaternion.Euler(currPlayerRotation);
		camTrans.rotation = rot;
	}
}
