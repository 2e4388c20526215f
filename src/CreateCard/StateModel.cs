/*
 * Holds the current card-creation step, shared statically across presenters and Manager.
 */
using UniRx;

namespace CreateCard {
	public class StateModel {
		public static ReactiveProperty<State> State = new ReactiveProperty<State>();
	}
}
