/*
 * Fades a UI Image's alpha from startAlpha to targetAlpha over fadeTime seconds after waitTime,
 * and deactivates the GameObject 5 seconds after Start or after any FadeImage call. FadeToImage
 * instead sets alpha straight to fully opaque.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageFading : MonoBehaviour
{
	private void Start()
	{
		this.image = base.GetComponent<Image>();
		if (this.fadeImage)
		{
			this.FadeImage();
		}
		// When fadeImage is set, FadeImage has already queued its own DisableDis. Deactivating
		// stops the coroutine, so a fade where waitTime plus fadeTime exceeds 5 is cut short.
		base.Invoke("DisableDis", 5f);
	}

	private void DisableDis()
	{
		base.gameObject.SetActive(false);
	}

	public void FadeToImage()
	{
		base.gameObject.SetActive(true);
		this.image.color = new Color(this.image.color.r, this.image.color.g, this.image.color.b, 1f);
	}

	public void FadeImage()
	{
		base.gameObject.SetActive(true);
		this.image.color = new Color(this.image.color.r, this.image.color.g, this.image.color.b, this.startAlpha);
		base.StartCoroutine(this.FadeTo(this.targetAlpha, this.fadeTime, this.waitTime));
		base.Invoke("DisableDis", 5f);
	}

	public IEnumerator FadeTo(float targetAlpha, float timePeriod, float waitTime1)
	{
		yield return new WaitForSeconds(waitTime1);
		float alpha = this.image.color.a;
		// t steps by deltaTime/timePeriod, which spans about timePeriod seconds. The loop ends
		// before t reaches 1, so the last alpha set falls just short of targetAlpha.
		for (float t = 0f; t < 1f; t += Time.deltaTime / timePeriod)
		{
			this.image.color = new Color(this.image.color.r, this.image.color.g, this.image.color.b, Mathf.Lerp(alpha, targetAlpha, t));
			yield return null;
		}
		yield break;
	}

	public bool fadeImage = true;

	public float fadeTime = 2f;

	public float startAlpha = 1f;

	public float waitTime;

	public float targetAlpha;

	private Image image;
}
