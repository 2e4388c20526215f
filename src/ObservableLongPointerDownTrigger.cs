using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Fires once a press has lasted IntervalSecond; releasing earlier fires nothing.
/// </summary>
public class ObservableLongPointerDownTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	public float IntervalSecond = 1f;

	private readonly Subject<Unit> _onLongPointerDown = new Subject<Unit>();
	private float? _pressedTime;

	public void OnPointerDown(PointerEventData eventData) {
		_pressedTime = Time.time;
	}

	public void OnPointerUp(PointerEventData eventData) {
		_pressedTime = null;
	}

	private void Update() {
		if (_pressedTime == null || Time.time - _pressedTime.Value < IntervalSecond) {
			return;
		}
		_pressedTime = null;
		_onLongPointerDown.OnNext(Unit.Default);
	}

	public IObservable<Unit> OnLongPointerDownAsObservable() {
		return _onLongPointerDown;
	}
}
