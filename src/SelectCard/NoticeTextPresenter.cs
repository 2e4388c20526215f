/*
 * Sets the base notice's explanation to the simple localized message and updates availability each
 * time the selected category changes.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using Unity.Linq;

namespace SelectCard
{
    public class NoticeTextPresenter : NoticeTextBasePresenter
    {
        protected override void Awake()
        {
            base.Awake();

            ExplanationForCreatingCard = LocalizeManager.Instance.Localize("simpleExplanationForCreatingCard");
            CategoryModel.SelectedCategory.Subscribe(UpdateAvailabilityByCategory).AddTo(this);
        }
    }

}
