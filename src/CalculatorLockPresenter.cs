/*
 * Shows a multiplication question that must be answered before a non-consumable purchase goes
 * ahead. The shared IsCalculatorEnabled flag drives it: a pending purchase sets the flag true,
 * which fades the panel in and builds a new question. Cancel, a wrong answer or the Escape key set
 * it false, which fades the panel out. A correct answer also clears the flag, but then calls
 * BuyNonConsumable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using DG.Tweening;
using DG.Tweening.Core;
using UniRx;
using UniRx.Triggers;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CalculatorLockPresenter : MonoBehaviour
{
    /// <summary>
    /// Buttons whose child Text holds the choices; Answer(num) indexes this list, so num must be
    /// below its count.
    /// </summary>
    public List<Button> AnswerButtonList;

    /// <summary>
    /// Index 0 is always the correct product; later entries are the wrong answers already shown,
    /// kept so that none repeat.
    /// </summary>
    private List<int> _answerList = new List<int>();
    private Text _questionText;
    private Button _cancelButton;
    private CanvasGroup _canvasGroup;

    private void Awake()
    {
        _questionText = gameObject.Descendants().First(x => x.name == "QuestionText").GetComponent<Text>();
        _cancelButton = gameObject.Descendants().First(x => x.name == "CancelButton").GetComponent<Button>();
        _canvasGroup = this.GetComponent<CanvasGroup>();

        EditCard.PurchaseModel.IsCalculatorEnabled.Subscribe(UpdateAvailability).AddTo(this);
        _cancelButton.OnClickAsObservable().DelayFrame(AppConfig.ClickDelay).Subscribe(_ =>
        {
            Cancel();
        }).AddTo(this);
        PurchaseManager.WillPurchaseSubject.AsObservable().Subscribe(_ =>
        {
            EditCard.PurchaseModel.IsCalculatorEnabled.Value = true;
        });
        this.UpdateAsObservable().Where(_ => Input.GetKeyDown(KeyCode.Escape)).Subscribe(_ =>
        {
            EditCard.PurchaseModel.IsCalculatorEnabled.Value = false;
        }).AddTo(this);
    }

    private void Start()
    {
        _canvasGroup.alpha = 0;
        this.UpdateAvailability(false);
    }

    private void UpdateAvailability(bool enabled)
    {
        if (enabled)
        {
            gameObject.SetActive(true);

            _canvasGroup.alpha = 0;
            DOTween.To(
                () => _canvasGroup.alpha,
                (a) => _canvasGroup.alpha = a,
                1f,
                0.3f
            );
            this.Reset();
        }
        else
        {
            // The object is kept active until the 0.2 second fade ends, and OnComplete then hides
            // it.
            gameObject.SetActive(true);
            DOTween.To(
                () => _canvasGroup.alpha,
                (a) => _canvasGroup.alpha = a,
                0f,
                0.2f
            ).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }

    public void Reset()
    {
        // Unity's int Range excludes the maximum, so each factor is 3 to 9; for 4 and 7 the
        // question reads 4 x 7 = ? and 28 is stored at index 0.
        var aValue = UnityEngine.Random.Range(3, 10);
        var bValue = UnityEngine.Random.Range(3, 10);
        _answerList.Clear();
        _answerList.Add(aValue * bValue);
        _questionText.text = aValue + " x " + bValue + " = ?";

        // One randomly chosen button gets the correct answer, and every other button gets a
        // distinct wrong product.
        var correctIndex = UnityEngine.Random.Range(0, AnswerButtonList.Count);
        for (var i = 0; i < AnswerButtonList.Count; i++)
        {
            var text = AnswerButtonList[i].GetComponentInChildren<Text>();
            if (i == correctIndex)
            {
                text.text = _answerList[0].ToString();
            }
            else
            {
                text.text = GetWrongAnswer().ToString();
            }
        }
    }

    private int GetWrongAnswer()
    {
        var aValue = UnityEngine.Random.Range(3, 10);
        var bValue = UnityEngine.Random.Range(3, 10);
        // A product equal to the correct answer or to an earlier wrong one is rejected and the
        // draw retried, so all buttons show different numbers.
        foreach (var answer in _answerList)
        {
            if (answer == aValue * bValue)
            {
                return GetWrongAnswer();
            }
        }
        _answerList.Add(aValue * bValue);
        return aValue * bValue;
    }

    public void Answer(int num)
    {
        var text = AnswerButtonList[num].GetComponentInChildren<Text>();
        // The displayed number is read back instead of stored per button, so the button text must
        // stay the plain integer written by Reset.
        if (_answerList[0] == int.Parse(text.text))
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySe("Click");
            EditCard.PurchaseModel.IsCalculatorEnabled.Value = false;
            SingletonMonoBehaviour<PurchaseManager>.Instance.BuyNonConsumable();
        }
        else
        {
            this.Cancel();
        }
    }

    public void Cancel()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySe("Click");
        EditCard.PurchaseModel.IsCalculatorEnabled.Value = false;
    }
}
