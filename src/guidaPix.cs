/*
 * Toggles a guide picture button between two sizes and positions. A click plays a size tween and a
 * position tween together. When each tween completes, it swaps its own start and end values, so
 * the next click plays it back the other way. The button stays disabled from the click until the
 * position tween ends. quickReset restores the start and end values saved in Awake and snaps the
 * button to its starting size and position.
 */
using UnityEngine;

public class guidaPix : MonoBehaviour {
	// Variabili temporali utilizzate per gestire il cambio delle immagini
	private dfTweenVector2 sizetween;
	private dfTweenVector3 postween;
	private dfTextureSprite sprite;

	private Vector2 sizeStart;
	private Vector2 sizeEnd;
	private Vector3 posStart;
	private Vector3 posEnd;
	private float sizeSpeed;
	private float posSpeed;

	private dfButton bottone;

	void Awake() {
		sizetween = GetComponent<dfTweenVector2>();
		postween = GetComponent<dfTweenVector3>();
		sprite = GetComponentInChildren<dfTextureSprite>();

		sizeStart = sizetween.StartValue;
		sizeEnd = sizetween.EndValue;
		sizeSpeed = sizetween.Length;
		
		posStart = postween.StartValue;
		posEnd = postween.EndValue;
		posSpeed = postween.Length;

		bottone = GetComponent<dfButton>();

		bottone.Click += OnButton;
		postween.TweenCompleted += OnPosTweenEnded;
		sizetween.TweenCompleted += OnSizeTweenEnded;
	}

	public void OnButton(dfControl control, dfMouseEventArgs mouseEvent) {
		// Until setPix has supplied a texture there is nothing to show, so the click is ignored.
		if(sprite.Texture == null) {
			return;
		}
		bottone.Disable();
		bottone.BringToFront();
		sizetween.Play();
		postween.Play();
	}

	public void OnPosTweenEnded() {
		Vector3 temp = postween.StartValue;
		postween.StartValue = postween.EndValue;
		postween.EndValue = temp;
		bottone.Enable();
	}

	public void OnSizeTweenEnded() {
		Vector2 temp = sizetween.StartValue;
		sizetween.StartValue = sizetween.EndValue;
		sizetween.EndValue = temp;
	}

	public void setPix(Texture2D ima) {
		sprite.Texture = ima;
	}

	/// <summary>
	/// Stops both tweens and snaps the button back to the original size and position, enabled.
	/// </summary>
	public void quickReset() {
		sizetween.Stop();
		postween.Stop();
		bottone.Enable();
		// The completion handlers may have left start and end swapped, so the values saved in
		// Awake are put back.
		postween.StartValue = posStart;
		postween.EndValue = posEnd;
		sizetween.StartValue = sizeStart;
		sizetween.EndValue = sizeEnd;
		bottone.Size = sizeStart;
		bottone.RelativePosition = posStart;
	}

	void OnDestroy() {
		if(bottone!=null) {
			bottone.RemoveAllEventHandlers();
		}
		if(postween!=null) {
			postween.TweenCompleted -= OnPosTweenEnded;
		}
		if(sizetween!=null) {
			sizetween.TweenCompleted -= OnSizeTweenEnded;
		}
	}
}
