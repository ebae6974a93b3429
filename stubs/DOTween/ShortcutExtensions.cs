// Stand-in for DOTween's shortcut extensions on Transform, Material and SpriteRenderer.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static float Snap(float v, bool snapping) { return snapping ? Mathf.Round(v) : v; }

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.Add(target, () => target.position.x, x => { Vector3 p = target.position; p.x = Snap(x, snapping); target.position = p; }, endValue, duration, DOTween.Lerp);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.Add(target, () => target.position.y, y => { Vector3 p = target.position; p.y = Snap(y, snapping); target.position = p; }, endValue, duration, DOTween.Lerp);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			// The snapping argument is ignored here, so positions are never rounded; real DOTween
			// rounds the values to whole numbers when snapping is true.
			TweenerCore<Vector3> t = DOTween.Add(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, DOTween.Lerp);
			t.distance = Vector3.Distance;
			return t;
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.Add(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = Snap(x, snapping); target.localPosition = p; }, endValue, duration, DOTween.Lerp);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.Add(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = Snap(y, snapping); target.localPosition = p; }, endValue, duration, DOTween.Lerp);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Add(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, DOTween.Lerp);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Add(target, () => target.localScale, v => target.localScale = v, endValue, duration, DOTween.Lerp);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return DOTween.Add(target, () => target.localScale.y, y => { Vector3 s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration, DOTween.Lerp);
		}

		public static Tweener DOColor(this Material target, Color endValue, float duration)
		{
			return DOTween.Add(target, () => target.color, c => target.color = c, endValue, duration, DOTween.Lerp);
		}

		public static Tweener DOFade(this Material target, float endValue, float duration)
		{
			return DOTween.Add(target, () => target.color, c => target.color = c, new Color(0, 0, 0, endValue), duration, DOTween.AlphaLerp(() => target.color));
		}

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return DOTween.Add(target, () => target.color, c => target.color = c, endValue, duration, DOTween.Lerp);
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return DOTween.Add(target, () => target.color, c => target.color = c, new Color(0, 0, 0, endValue), duration, DOTween.AlphaLerp(() => target.color));
		}
	}
}
