using UnityEngine;

/// <summary>
/// Отключает объект после тенения в (0) альфу
/// </summary>
public class DisableAfterFade : MonoBehaviour {

	public TweenAlpha tweenAlpha;			// Твин, который должна отслеживать

	void Start()
	{
		// Устанавливаем колбек на окончание
		tweenAlpha.onFinished.Add(new EventDelegate(delegate() {
			// Only a fade that ends at alpha 0 disables the object; a tween finishing at 1 leaves
			// it active.
			if (tweenAlpha.value == 0)
				gameObject.SetActive(false);
		}));
	}
}
