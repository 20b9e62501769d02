using UnityEngine;

/// <summary>
/// Fades the screen to black (StartFade(1)) or back (StartFade(-1)) within the second its callers
/// wait, through the colour of a full-screen plane.
/// </summary>
public class Fader : MonoBehaviour
{
	public Renderer fadePlane;
	public float fadeTime = 0.8f;
	public float alpha = 0;
	int direction = 0;

	public void StartFade(int dir)
	{
		direction = dir;
	}

	void Update()
	{
		if (direction == 0)
			return;
		alpha = Mathf.Clamp01(alpha + direction * Time.deltaTime / fadeTime);
		if (alpha <= 0 || alpha >= 1)
			direction = 0;
		if (fadePlane != null)
		{
			fadePlane.enabled = alpha > 0;
			fadePlane.material.color = new Color(0, 0, 0, alpha);
		}
	}
}
