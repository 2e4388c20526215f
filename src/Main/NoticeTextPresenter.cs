/*
 * Controls the notice text from two inputs. The selected category index passes each category to
 * the base class's availability check. The app state hides the notice in the All and Credits
 * states, and in the Deck state shows a card-selection hint only when the stored deck is empty.
 * Both subscriptions write to the same notice, so whichever fires last decides what is shown.
 */
using System;
using Common;
using UniRx;

namespace Main
{
    public class NoticeTextPresenter : NoticeTextBasePresenter
    {
        protected override void Awake()
        {
            base.Awake();
            ExplanationForCreatingCard = LocalizeManager.Instance.Localize("explanationForCreatingCard");
            CategoryModel.SelectedIndex
                        .Subscribe(index =>
                          {
                              // A negative index means no tab is selected, and skipping it keeps
                              // the Categories lookup in range.
                              if (index < 0) return;
                              var category = CategoryModel.Categories[index];
                              UpdateAvailabilityByCategory(category);
                          }).AddTo(this);
            StateModel.State.Subscribe(state =>
                            {
                                switch (state)
                                {
                                    case State.All:
                                        UpdateAvailability(false);
                                        break;
                                    case State.Deck:
                                        if (PlayerDataStore.Instance.DeckCards.Count > 0)
                                        {
                                            UpdateAvailability(false);
                                        }
                                        else
                                        {
                                            UpdateAvailability(true);
                                            Text.text = LocalizeManager.Instance.Localize("explanationForSelectingCard");
                                        }
                                        break;
                                    case State.Credits:
                                        UpdateAvailability(false);
                                        break;
                                }
                            }).AddTo(this);

      }
    }
}
