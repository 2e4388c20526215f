/*
 * Answers true only when the delete dialog is at Top, the purchase manager's purchaseType is Other
 * and the calculator question is not shown.
 */
using Common;
using UnityEngine;

namespace EditCard
{
    public class BackButtonPresenter : MoveSceneButtonPresenter
    {
        protected override bool IsMoveSceneByBackButton()
        {
            if (DeleteConfirmationModel.State.Value != State.Top) {
                return false;
            }
            if (SingletonMonoBehaviour<PurchaseManager>.Instance.purchaseType != PurchaseType.Other) {
                return false;
            }
            if (PurchaseModel.IsCalculatorEnabled.Value) {
                return false;
            }
            return true;
        }
    }
}
