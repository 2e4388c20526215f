/*
 * Holds whether the delete confirmation is hidden or showing, shared statically.
 */
using UniRx;

namespace CreateCard {
	public class DeleteConfirmationModel {
		public static ReactiveProperty<ConfirmationState> State = new ReactiveProperty<ConfirmationState>();
	}
}
