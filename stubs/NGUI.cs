// Stand-in for NGUI (not NGUI itself): labels, sprites, sprite animation and position tweens.
// Art is names only: a sprite is the name of the image it would draw.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UIBasicSprite : MonoBehaviour
{
	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically
	}

	public Flip flip;
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
	public int depth;
}

// Shows namePrefix_0 .. namePrefix_7 on its object's UISprite at 30 frames a second, looping.
public class UISpriteAnimation : MonoBehaviour
{
	public string namePrefix;
	private string shownPrefix;
	private float elapsed;

	private void Update()
	{
		if (namePrefix != shownPrefix)
		{
			shownPrefix = namePrefix;
			elapsed = 0;
		}
		else
		{
			elapsed += Time.deltaTime;
		}
		GetComponent<UISprite>().spriteName = namePrefix + "_" + (int)(elapsed * 30) % 8;
	}
}

// Moves localPosition between from and to over duration, then disables itself.
public class TweenPosition : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	public float duration = 1;
	private float factor;
	private float direction = 1;

	public void ResetToBeginning()
	{
		factor = direction < 0 ? 1 : 0;
	}

	public void PlayForward()
	{
		direction = 1;
		enabled = true;
	}

	public void PlayReverse()
	{
		direction = -1;
		enabled = true;
	}

	private void Update()
	{
		factor += direction * Time.deltaTime / duration;
		if (factor >= 1 || factor <= 0)
		{
			factor = factor >= 1 ? 1 : 0;
			enabled = false;
		}
		transform.localPosition = from + (to - from) * factor;
	}
}
