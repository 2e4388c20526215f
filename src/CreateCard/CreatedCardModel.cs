/*
 * Statically shared state for the card being made: its text and a save-request signal.
 */
using UniRx;

namespace CreateCard {
	public class CreatedCardModel {
		public static StringReactiveProperty Text = new StringReactiveProperty(string.Empty);
		public static Subject<Unit> SaveCardSubject = new Subject<Unit>();
		public static IObservable<Unit> SaveCardObservable => SaveCardSubject;
	}
}
