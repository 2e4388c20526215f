/*
 * Updates the step bar's caption and markers whenever State changes.
 */
using System.Linq;
using Common;
using UniRx;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace

namespace CreateCard
{
    public class StepPresenter : MonoBehaviour
    {
        private Text _text;

        private void Awake()
        {
            _text = gameObject.Descendants().First(x => x.name == "Text").GetComponent<Text>();

            StateModel.State.Subscribe(_ => { UpdateUi(); }).AddTo(this);
        }

        /// <summary>
        /// The step bar's markers follow the same grouping: photo, voice, then sentence.
        /// </summary>
        private void UpdateUi()
        {
            // States not listed leave step at -1 and keep the previous caption, so every marker is
            // drawn gray and unchecked.
            var step = -1;
            switch (StateModel.State.Value)
            {
                case State.Menu:
                    _text.text = LocalizeManager.Instance.Localize("SetPicture1");
                    step = 0;
                    break;
                case State.TakePhoto:
                case State.TakeVoice:
                case State.ConfirmVoice:
                    _text.text = LocalizeManager.Instance.Localize("SetSound2");
                    step = 1;
                    break;
                case State.InputText:
                    _text.text = LocalizeManager.Instance.Localize("SetSentence");
                    step = 2;
                    break;
            }

            // Markers are collected on each update in hierarchy order, so their order under this
            // object decides which step each one marks.
            var markers = gameObject.Descendants().Select(x => x.GetComponent<EachStepPresenter>()).Where(x => x != null).ToList();
            // A marker is reached at or before the current step and done strictly before it: with
            // step 1 and three markers, the first is colored and checked, the second is only
            // colored, and the third is gray.
            for (var i = 0; i < markers.Count; i++) markers[i].UpdateUI(i <= step, i < step);
        }
    }
}
