/*
 * Shared recording state: the five-second recording limit, whether capture is on, and a
 * replay-request signal.
 */
using UniRx;

namespace CreateCard {
	public class MicModel {
		public static readonly float MaxRecordTime = 5.0f;
		public static BoolReactiveProperty IsTakingVoice = new BoolReactiveProperty(false);
		public static Subject<Unit> PlayVoiceSubject = new Subject<Unit>();
		public static IObservable<Unit> PlayVoiceObservable => PlayVoiceSubject;
	}
}
