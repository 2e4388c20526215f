/*
 * Base for a notice text that fades in when the selected history or original category has no
 * cards. Awake gets the Text and CanvasGroup on the same object, and Start hides the notice.
 * UpdateAvailabilityByCategory then picks the message and fades the notice in or out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Common {
    public class NoticeTextBasePresenter: MonoBehaviour {
        protected Text Text;
        protected CanvasGroup CanvasGroup;
        protected string ExplanationForCreatingCard;

        protected virtual void Awake() {
            Text = GetComponent<Text>();
            CanvasGroup = GetComponent<CanvasGroup>();
        }

        protected void Start() {
            CanvasGroup.alpha = 0;
        }

        /// <summary>
        /// A null category does nothing. The "history" and "original" literals match the AppConfig
        /// category keys. An empty history shows the localized "noHistoryYet" text, and an empty
        /// original list shows whatever ExplanationForCreatingCard holds. Every other category
        /// hides the notice.
        /// </summary>
        protected void UpdateAvailabilityByCategory(Category category) {
            if (category == null) {
                return;
            }

            if (category.category == "history") {
                if (Common.PlayerDataStore.Instance.HistoryCards.Count > 0) {
                    UpdateAvailability(false);
                } else {
                    UpdateAvailability(true);
                    Text.text = Common.LocalizeManager.Instance.Localize("noHistoryYet");
                }
            } else if (category.category == "original") {
                if (Common.PlayerDataStore.Instance.OriginalCards.Count > 0) {
                    UpdateAvailability(false);
                } else {
                    UpdateAvailability(true);
                    Text.text = ExplanationForCreatingCard;
                }
            } else {
                UpdateAvailability(false);
            }
        }

        /// <summary>
        /// When showing, alpha is first snapped to 0 so the notice always fades in from invisible
        /// to 1 over 0.2 s. When hiding, it fades from its current alpha to 0.
        /// </summary>
        protected void UpdateAvailability(bool available) {
            if (available) {
                CanvasGroup.alpha = 0f;
                DOTween.To(() => CanvasGroup.alpha, a => CanvasGroup.alpha = a, 1f, 0.2f);
            } else {
                DOTween.To(() => CanvasGroup.alpha, a => CanvasGroup.alpha = a, 0f, 0.2f);
            }
        }
    }
}
