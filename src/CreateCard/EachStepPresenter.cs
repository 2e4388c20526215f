/*
 * Renders one marker of the step bar: the background color shows whether the step is reached and a
 * check image shows whether it is done, both set through UpdateUI, which StepPresenter calls.
 */
using System.Linq;
using Common;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace CreateCard
{
    public class EachStepPresenter : MonoBehaviour
    {
        private Image _checkImage;
        private Image _backgroundImage;

        private void Awake()
        {
            _checkImage = gameObject.Descendants().First(x => x.name == "CheckImage").GetComponent<Image>();
            _backgroundImage = GetComponent<Image>();
        }

        public void UpdateUI(bool isReached, bool isDone)
        {
            UpdateStep(isReached);
            UpdateDone(isDone);
        }

        private void UpdateStep(bool isReached)
        {
            // Skips the update when the image is null, such as when UpdateUI is called before this
            // object's Awake has run.
            if (_backgroundImage == null)
            {
                return;
            }

            if (isReached)
            {
                _backgroundImage.color = AppConfig.ThemeColor;
            }
            else
            {
                _backgroundImage.color = Color.gray;
            }
        }

        private void UpdateDone(bool isDone)
        {
            if (_checkImage == null)
            {
                return;
            }

            _checkImage.gameObject.SetActive(isDone);
        }
    }
}
