/*
 * Runs a review prompt whose comment bubble wobbles until the player taps it or the dog. A tap
 * plays a sound, shrinks the bubble, slides the dog down, then records the review and opens the
 * platform's store page; once recorded, Start hides the prompt on later loads.
 */
using System.Linq;
using Common;
using DG.Tweening;
using Unity.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Setting
{
    public class ReviewPresenter : MonoBehaviour
    {
        Button _dogButton;
        Button _commentButton;
        RectTransform _dog;

        void Awake()
        {
            // First throws when no descendant has the name, so the hierarchy must contain
            // CommentButton, DogButton and Dog.
            _commentButton = gameObject.Descendants().First((x) => x.name == "CommentButton").GetComponent<Button>();
            _dogButton = gameObject.Descendants().First((x) => x.name == "DogButton").GetComponent<Button>();
            _dog = gameObject.Descendants().First((x) => x.name == "Dog").GetComponent<RectTransform>();

            _commentButton.OnClickAsObservable().Subscribe(_ => OnClickReview());
            _dogButton.OnClickAsObservable().Subscribe(_ => OnClickReview());
        }

        void Start()
        {
            if (PlayerDataStore.Instance.IsReviewed)
            {
                gameObject.SetActive(false);
            }

            // Punches 5 units along x over 0.8 s and loops forever (-1); it is started even when
            // the prompt was just hidden above.
            _commentButton.transform.DOPunchPosition(new Vector3(5, 0), 0.8f, 1, 1).SetLoops(-1);
        }

        void OnClickReview()
        {
            Common.SoundManager.Instance.PlaySe("Dog");
            // One chain only: both buttons stop answering once either is tapped.
            _commentButton.interactable = false;
            _dogButton.interactable = false;

            // The bubble shrinks in 0.3 s; only then does the dog move to anchored y -50 over 1 s,
            // and only after that does the store open.
            _commentButton.transform.DOScale(Vector2.zero, 0.3f).SetEase(Ease.InQuad).OnComplete(() =>
            {
                _dog.DOAnchorPosY(-50, 1f).SetEase(Ease.OutQuad).OnComplete(() =>
                {
                    OpenStoreForReview();
                    gameObject.SetActive(false);
                });
            });
        }

        void OpenStoreForReview()
        {
            // Set before the URL opens; this flag is what makes Start hide the prompt later.
            PlayerDataStore.Instance.IsReviewed = true;

            string url;
            // Every platform other than Android, the editor included, uses the AppStoreURL key.
            if (Application.platform == RuntimePlatform.Android)
            {
                url = LocalizeManager.Instance.Localize("GooglePlayURL");
            }
            else
            {
                url = LocalizeManager.Instance.Localize("AppStoreURL");
            }

            Application.OpenURL(url);
        }
    }
}
