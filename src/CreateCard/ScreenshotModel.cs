/*
 * Two statically shared signals: one that a photo was taken, and one that a screenshot finished,
 * on which the card image reloads.
 */
using UniRx;

namespace CreateCard {
	public class ScreenshotModel {
		public static Subject<Unit> DidTakePhotoSubject = new Subject<Unit>();
		public static IObservable<Unit> DidTakePhotoObservable => DidTakePhotoSubject;
		public static Subject<Unit> FinishScreenshotSubject = new Subject<Unit>();
		public static IObservable<Unit> FinishScreenshotObservable => FinishScreenshotSubject;
	}
}
