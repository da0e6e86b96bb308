/*
 * Swaps targetImage between the on and off sprites whenever target's interactable flag changes;
 * subclasses may override the reaction.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class SelectableUniRXUI : MonoBehaviour
{	
	[SerializeField]
	protected Selectable target;

	[SerializeField]
	protected Image targetImage;

	[SerializeField]
	protected Sprite on;

	[SerializeField]
	protected Sprite off;

	protected void Awake() {
		// ObserveEveryValueChanged checks the value each frame and also delivers the current value
		// on subscribe, which sets the first sprite.
		target.ObserveEveryValueChanged(x => x.interactable).Subscribe(OnValueChanged);
	}

	protected virtual void OnValueChanged(bool value)
	{
		targetImage.sprite = value ? on : off;
	}
}
