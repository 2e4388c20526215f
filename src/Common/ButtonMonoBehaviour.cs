using UnityEngine;
using UnityEngine.UI;

namespace Common {
    /// <summary>
    /// A presenter on a button object, which turns the button on and off.
    /// </summary>
    public class ButtonMonoBehaviour : MonoBehaviour {
        protected Button button;

        protected virtual void Awake() {
            button = GetComponent<Button>();
        }

        protected void updateInteractable(bool interactable) {
            button.interactable = interactable;
        }
    }
}
