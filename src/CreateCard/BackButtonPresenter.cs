/*
 * Clicking returns the card-creation state to Menu instead of leaving the scene.
 */
using Common;

namespace CreateCard {
	public class BackButtonPresenter : MoveSceneButtonPresenter {
		protected override void OnClick() {
			StateModel.State.Value = State.Menu;
		}

		protected override bool IsMoveSceneByClick() {
			return false;
		}
	}
}
