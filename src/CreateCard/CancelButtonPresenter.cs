/*
 * Leaving the scene is allowed only in the Menu state; in any other state, both a click and a back
 * press open the delete confirmation and stay put.
 */
using Common;

namespace CreateCard {
	public class CancelButtonPresenter : MoveSceneButtonPresenter {
		protected override bool IsMoveSceneByClick() {
			var isMoveScene = IsMove();
			if (!isMoveScene) {
				DeleteConfirmationModel.State.Value = ConfirmationState.Confirmation;
			}

			return isMoveScene;
		}

		protected override bool IsMoveSceneByBackButton() {
			var isMoveScene = IsMove();
			if (!isMoveScene) {
				DeleteConfirmationModel.State.Value = ConfirmationState.Confirmation;
			}

			return isMoveScene;
		}

		private static bool IsMove() {
			return StateModel.State.Value == State.Menu;
		}
	}
}
