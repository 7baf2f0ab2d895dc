/*
 * StartFade makes the texture opaque red; Update then fades its alpha to zero over one second.
 */
using UnityEngine;

public class FadeRed : MonoBehaviour
{
	public void StartFade()
	{
		GetComponent<GUITexture>().color = new Color(1, 0, 0, 1);
	}

	void Update()
	{
		GUITexture fader = GetComponent<GUITexture>();
		fader.color = new Color(1, 0, 0, Mathf.Max(0, fader.color.a - Time.deltaTime));
	}
}
