/*
 * Removes its object once the object's TweenPosition has switched itself off.
 */
using UnityEngine;

//달려나가는 인간: 이동(TweenPosition)이 끝나면 삭제
public class RunZombie : MonoBehaviour
{
	private TweenPosition tween;

	private void Start()
	{
		tween = GetComponent<TweenPosition>();
	}

	private void Update()
	{
		if (!tween.enabled)
		{
			Destroy(gameObject);
		}
	}
}
