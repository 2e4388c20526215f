/*
 * Drives a dialog with a title, a description and up to three labeled buttons. One of the two Init
 * methods fills in the texts.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Common {
    public class DialogPresenter : MonoBehaviour {
        public Text Title;
        public Text Description;
        public Button Button1;
        public Button Button2;
        public Button Button3;

        /// <summary>
        /// Only the first two buttons destroy the dialog when clicked; Button3 gets no handler
        /// here.
        /// </summary>
        void Awake() {
            Button1.OnClickAsObservable().Subscribe(_ => Destroy(gameObject)).AddTo(this);
            Button2.OnClickAsObservable().Subscribe(_ => Destroy(gameObject)).AddTo(this);
        }

        public void InitYesNo(string title, string description, string yes, string no) {
            Title.text = title;
            Description.text = description;
            Button1.GetComponentInChildren<Text>().text = yes;
            Button2.GetComponentInChildren<Text>().text = no;
            // InitYesNo hides the third button and InitOneTwoThree shows it again, so either setup
            // leaves Button3 in the right state.
            Button3.gameObject.SetActive(false);
        }

        public void InitOneTwoThree(string title, string description, string one, string two, string three) {
            Title.text = title;
            Description.text = description;
            Button1.GetComponentInChildren<Text>().text = one;
            Button2.GetComponentInChildren<Text>().text = two;
            Button3.GetComponentInChildren<Text>().text = three;
            Button3.gameObject.SetActive(true);
        }
    }
}
