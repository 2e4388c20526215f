// Stand-in for the device's speech plugin (FreeTts): the text is printed as spoken; speech starts
// and finishes on the next frames, reported through OnSpeakComplete with the speech's id.
using System;
using UnityEngine;

namespace FreeTts
{
    public enum FreeTtsResult { Start, Cancel, Finish }

    public class FreeTtsManager
    {
        private static int _lastId;
        private readonly string _id = (++_lastId).ToString();
        private int _frames;
        private bool _stopped;

        public event Action<FreeTtsResult, string> OnSpeakComplete;

        public static FreeTtsManager Create(string text, string languageCode, float pitch, float rate)
        {
            Console.WriteLine($"speak ({languageCode}): {text}");
            var speech = new FreeTtsManager();
            Engine.Updated += speech.Tick;
            return speech;
        }

        public void StopSpeech()
        {
            if (_stopped) return;
            _stopped = true;
            Engine.Updated -= Tick;
            OnSpeakComplete?.Invoke(FreeTtsResult.Cancel, _id);
        }

        private void Tick()
        {
            if (++_frames == 1) OnSpeakComplete?.Invoke(FreeTtsResult.Start, _id);
            else
            {
                _stopped = true;
                Engine.Updated -= Tick;
                OnSpeakComplete?.Invoke(FreeTtsResult.Finish, _id);
            }
        }
    }
}
