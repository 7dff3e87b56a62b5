/*
 * Fades a game button in and out by the distance from this object to targetTransform. The distance
 * is mapped through two AnimationCurves, one for the main widgets and one for the spotlight. The
 * collider is enabled only while the main alpha is above threshold. Island-menu state events run a
 * timed fade-in or fade-out, and LateUpdate takes over per-frame updates only after a fade-in.
 * Download events for this gameID cross-fade between the downloaded and not-downloaded widgets.
 * During that cross-fade, the transitioning flag keeps LateUpdate off those two widgets.
 * Prepackaged buttons always show the downloaded widget and ignore download events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ButtonFadeController : MonoBehaviour
{

	public Transform targetTransform;
	public float threshold = 0.3f;
	public float fadeTime = 0.25f;
	public AnimationCurve curve;
	public AnimationCurve spotlightCurve;
	public UIWidget[] widgets;
	public UIWidget spotlightWidget;
	public UIWidget gameDownloadedWidget;
	public UIWidget gameNotDownloadedWidget;
	public Collider buttonCollider;
	public int gameID;
	public bool prepackaged;

	private bool isActive = false;
	private float currentAlpha = 0;
	private float currentSpotlightAlpha = 0;
	private bool isDownloaded = false;
	private bool transitioning = false;

	private void Awake()
	{
		// Subscribed in Awake and removed in OnDestroy, so events also arrive while the object is
		// inactive. The handlers therefore check activeInHierarchy before starting coroutines.
		AssetBundleManager.onGameStateHandler += UpdateDownloadState;
		MainMenuManager.onIslandMenuStateChange += ChangeState;
	}

	private void Start()
	{
		// Everything starts invisible with input off, until a ChangeState(true) fade runs.
		float startAlpha = 0;
		foreach(UIWidget widget in widgets)
		{
			widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, startAlpha);
		}
		spotlightWidget.color = new Color(spotlightWidget.color.r, spotlightWidget.color.g, spotlightWidget.color.b, startAlpha);
		gameDownloadedWidget.color = new Color(gameDownloadedWidget.color.r, gameDownloadedWidget.color.g, gameDownloadedWidget.color.b, startAlpha);
		if(!prepackaged)
		{
			gameNotDownloadedWidget.color = new Color(gameNotDownloadedWidget.color.r, gameNotDownloadedWidget.color.g, gameNotDownloadedWidget.color.b, startAlpha);
		}
		buttonCollider.enabled = false;
	}

	private void OnDestroy()
	{
		AssetBundleManager.onGameStateHandler -= UpdateDownloadState;
		MainMenuManager.onIslandMenuStateChange -= ChangeState;
	}

	private void LateUpdate()
	{
		// isActive stays false during ChangeStateRoutine, so the routine and this method never
		// both write the alphas.
		if(!isActive)
		{
			return;
		}

		float distance = Vector3.Distance(targetTransform.position, transform.position);

		// currentAlpha is shared: UpdateDownloadStateRoutine reads it every frame as the end alpha
		// of its cross-fade.
		currentAlpha = curve.Evaluate(distance);
		currentSpotlightAlpha = spotlightCurve.Evaluate(distance);

		float alpha = currentAlpha;
		float spotlightAlpha = currentSpotlightAlpha;

		foreach(UIWidget widget in widgets)
		{
			if(widget.enabled)
			{
				widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, alpha);
			}
		}
		spotlightWidget.color = new Color(spotlightWidget.color.r, spotlightWidget.color.g, spotlightWidget.color.b, spotlightAlpha);
		if(!transitioning)
		{
			if(isDownloaded || prepackaged)
			{
				gameDownloadedWidget.color = new Color(gameDownloadedWidget.color.r, gameDownloadedWidget.color.g, gameDownloadedWidget.color.b, alpha);
				if(!prepackaged)
				{
					gameNotDownloadedWidget.color = new Color(gameNotDownloadedWidget.color.r, gameNotDownloadedWidget.color.g, gameNotDownloadedWidget.color.b, 0);
				}
			}
			else
			{
				gameDownloadedWidget.color = new Color(gameDownloadedWidget.color.r, gameDownloadedWidget.color.g, gameDownloadedWidget.color.b, 0);
				gameNotDownloadedWidget.color = new Color(gameNotDownloadedWidget.color.r, gameNotDownloadedWidget.color.g, gameNotDownloadedWidget.color.b, alpha);
			}
		}

		// With threshold 0.3, an alpha of 0.25 disables the collider and 0.35 enables it.
		buttonCollider.enabled = currentAlpha > threshold;
	}

	private void UpdateDownloadState(bool gameState, int currentGameID)
	{
		if(prepackaged)
		{
			return;
		}

		if(currentGameID == gameID && gameObject.activeInHierarchy)
		{
			StartCoroutine(UpdateDownloadStateRoutine(gameState));
		}
	}

	private IEnumerator UpdateDownloadStateRoutine(bool state)
	{
		transitioning = true;
		float lerpValue = 0;
		// When the game becomes downloaded, the fade starts from the not-downloaded widget's
		// alpha. Otherwise it starts from the downloaded widget's alpha.
		float startAlpha = state ? gameNotDownloadedWidget.color.a : gameDownloadedWidget.color.a;
		float hiddenAlpha = 0;

		while(lerpValue < 1)
		{
			// Example: with fadeTime 0.25 at 60 fps, lerpValue grows by about 0.067 per frame, so
			// the fade takes about 15 frames.
			lerpValue += Time.deltaTime / fadeTime;

			// Read anew each frame, so the widget that is appearing tracks distance changes while
			// it fades in.
			float endAlpha = currentAlpha;

			gameDownloadedWidget.color = new Color(gameDownloadedWidget.color.r, gameDownloadedWidget.color.g, gameDownloadedWidget.color.b, Mathf.Lerp(state ? hiddenAlpha : startAlpha, state ? endAlpha : hiddenAlpha, lerpValue));
			gameNotDownloadedWidget.color = new Color(gameNotDownloadedWidget.color.r, gameNotDownloadedWidget.color.g, gameNotDownloadedWidget.color.b, Mathf.Lerp(state ? startAlpha : hiddenAlpha, state ? hiddenAlpha : endAlpha, lerpValue));

			yield return null;
		}

		float finalAlpha = currentAlpha;

		// lerpValue is now at least 1, and Mathf.Lerp clamps t to 1, so these set the end values.
		// If downloaded, the downloaded widget gets finalAlpha and the other gets 0. If not
		// downloaded, the reverse.
		gameDownloadedWidget.color = new Color(gameDownloadedWidget.color.r, gameDownloadedWidget.color.g, gameDownloadedWidget.color.b, Mathf.Lerp(state ? finalAlpha : startAlpha, state ? finalAlpha : hiddenAlpha, lerpValue));
		gameNotDownloadedWidget.color = new Color(gameNotDownloadedWidget.color.r, gameNotDownloadedWidget.color.g, gameNotDownloadedWidget.color.b, Mathf.Lerp(state ? startAlpha : finalAlpha, state ? hiddenAlpha : finalAlpha, lerpValue));
		isDownloaded = state;
		transitioning = false;
	}

	private void ChangeState(bool state)
	{
		// Input is off at once. isActive returns only after a fade-in; after a fade-out it stays
		// false. A fade still running is stopped, so it cannot end after this one.
		isActive = false;
		buttonCollider.enabled = false;
		if(gameObject.activeInHierarchy)
		{
			// The string form of StopCoroutine only stops coroutines started by name, which is why
			// both calls use the name.
			StopCoroutine("ChangeStateRoutine");
			StartCoroutine("ChangeStateRoutine", state);
		}
	}

	private IEnumerator ChangeStateRoutine(bool state)
	{
		float lerpValue = 0;
		float distance = Vector3.Distance(targetTransform.position, transform.position);
		float targetAlpha;
		float targetSpotlightAlpha;
		// A fade-in starts from 0. A fade-out starts from the curve values at the current
		// distance.
		float startAlpha = state ? 0 : curve.Evaluate(distance);
		float startSpotlightAlpha = state ? 0 : spotlightCurve.Evaluate(distance);

		while(lerpValue < 1)
		{
			lerpValue += Time.deltaTime / fadeTime;
			distance = Vector3.Distance(targetTransform.position, transform.position);
			// Targets are re-evaluated each frame, so a fade-in ends at the alpha for wherever
			// targetTransform is by then.
			targetAlpha = state ? curve.Evaluate(distance) : 0;
			targetSpotlightAlpha = state ? spotlightCurve.Evaluate(distance) : 0;

			currentAlpha = Mathf.Lerp(startAlpha, targetAlpha, lerpValue);

			currentSpotlightAlpha = Mathf.Lerp(startSpotlightAlpha, targetSpotlightAlpha, lerpValue);

			float alpha = currentAlpha;
			float spotlightAlpha = currentSpotlightAlpha;

			foreach(UIWidget widget in widgets)
			{
				if(widget.enabled)
				{
					widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, alpha);
				}	
			}
			spotlightWidget.color = new Color(spotlightWidget.color.r, spotlightWidget.color.g, spotlightWidget.color.b, spotlightAlpha);

			// Only the widget that matches the current download state is faded here; the other
			// keeps its alpha.
			if(isDownloaded || prepackaged)
			{
				gameDownloadedWidget.color = new Color(gameDownloadedWidget.color.r, gameDownloadedWidget.color.g, gameDownloadedWidget.color.b, alpha);
			}
			else
			{
				gameNotDownloadedWidget.color = new Color(gameNotDownloadedWidget.color.r, gameNotDownloadedWidget.color.g, gameNotDownloadedWidget.color.b, alpha);
			}

			yield return null;
		}

		isActive = state;
	}
}
