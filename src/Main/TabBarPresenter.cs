/*
 * Shows the tab bar only while the app state is All and hides it in every other state.
 */
using System;
using Common;
using UniRx;
using UnityEngine;

namespace Main
{
    public class TabBarPresenter : MonoBehaviour
    {
        private void Awake()
        {
            StateModel.State.Subscribe(SetAvailability).AddTo(this);
        }

        private void SetAvailability(State state) 
        {
            gameObject.SetActive(state == State.All);
        }
    }
}
