/*
 * Plays sound effects, background music and spoken card voices, with the spoken cards driven by a
 * reactive queue. Adding a card to an empty queue starts its voice, finishing that voice removes
 * the head, and each removal starts the new head, so cards are spoken one at a time in order. A
 * voice comes either from text-to-speech or from an audio clip, which is loaded from resources,
 * from a per-language pronunciation override or from an original card's raw data. Awake must run
 * before any play method, because it creates every AudioSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.Audio;
using FreeTts;

namespace Common
{
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        /// <summary>
        /// The head of the queue is the card being spoken, and removing it is what advances
        /// playback.
        /// </summary>
        public readonly ReactiveCollection<Card> CardQueue = new ReactiveCollection<Card>();

        public List<AudioClip> seAudioClips = new List<AudioClip>();
        public List<AudioClip> bgmAudioClips = new List<AudioClip>();

        public Dictionary<string, AudioClip> bgms = new Dictionary<string, AudioClip>();

        /// <summary>
        /// One AudioSource per sound effect clip, keyed by clip name, so different effects can
        /// overlap but one effect cannot overlap itself.
        /// </summary>
        private readonly Dictionary<string, AudioSource> _seAudioSourceDictionary = new Dictionary<string, AudioSource>();
        private readonly Dictionary<string, AudioClip> _bgmDictionary = new Dictionary<string, AudioClip>();

        [SerializeField]
        private SoundVolume _volume = new SoundVolume();

        /// <summary>
        /// Removes the queue head once a clip-based voice has had time to finish. It is disposed
        /// when the queue is reset.
        /// </summary>
        private IDisposable _cardQueueRemovalTimer;
        private AudioSource _bgmAudioSource;
        private AudioSource _voiceAudioSource;
        /// <summary>
        /// Identifier of the current utterance. A TTS Start callback sets it, and clip playback
        /// replaces it with a random value so a late TTS Finish callback no longer matches.
        /// </summary>
        private string _lastSpokenId = string.Empty;

        /// <summary>
        /// Maps each language to entries from localized card text to a voice resource path. When an
        /// entry exists, that clip is used instead of TTS.
        /// </summary>
        private readonly Dictionary<SystemLanguage, Dictionary<string, string>> _pronDict = new Dictionary<SystemLanguage, Dictionary<string, string>>();

        /// <summary>
        /// Sample rate used when building clips from original card data. It is set by
        /// InitMicrophoneFreq.
        /// </summary>
        public int MaxFreq = 0;

        [SerializeField]
        private AudioMixerGroup _audioMixerGroup;

        private FreeTtsManager _tts;

        // 音声再生がキャンセルされたときに、JavaのコールバックがC#のUI終了後に呼ばれることがあるので、対策として利用。
        // これは読み上げ要求されたカードで、_lastSpokenIdと同じものを利用中。
        private Card _lastSpokenCard;

        protected override void Awake()
        {
            base.Awake();

            // マイクの録音周波数取得
            InitMicrophoneFreq();


            _bgmAudioSource = gameObject.AddComponent<AudioSource>();
            _voiceAudioSource = gameObject.AddComponent<AudioSource>();
            foreach (var clip in seAudioClips)
            {
                var source = gameObject.AddComponent<AudioSource>();
                source.clip = clip;
                _seAudioSourceDictionary[clip.name] = source;
            }
            foreach (var clip in bgmAudioClips)
            {
                _bgmDictionary[clip.name] = clip;
            }

            // Each queue notification passes through a per-frame throttle before reaching its
            // handler.
            CardQueue.ObserveAdd().ThrottleFirstFrame(0).Subscribe(e => AddCard(e.Value)).AddTo(this);
            CardQueue.ObserveRemove().ThrottleFirstFrame(0).Subscribe(e => RemoveCard(e.Value)).AddTo(this);
            CardQueue.ObserveReset().ThrottleFirstFrame(0).Subscribe(_ => ResetCard()).AddTo(this);


            // Outside the editor on Android, the native TTS plugin is initialized on the
            // activity's UI thread.
            if (!Application.isEditor)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    var ttsPlugin = new AndroidJavaClass("jp.co.zaltalix.cardtalk.androidlibrary.TtsManagerPlugin");
                    var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    var context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    context.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                    {
                        ttsPlugin.CallStatic("initialize", context);
                    }));
                }
            }

        }

        /// <summary>
        /// Unknown names are ignored. If the effect is already playing it is skipped unless force
        /// is set, which restarts it. Mute gives 0, a positive volume is used as given, and
        /// otherwise the Se setting applies, so a call with the default 0 plays at 0.4.
        /// </summary>
        public void PlaySe(string se_name, float volume = 0f, bool loop = false, bool force = false)
        {
            if (!_seAudioSourceDictionary.ContainsKey(se_name)) return;
            var audioSource = _seAudioSourceDictionary[se_name];

            if (audioSource.isPlaying)
            {
                if (force) audioSource.Stop();
                else return;
            }
            audioSource.volume = _volume.Mute ? 0f : (volume > 0 ? volume : _volume.Se);
            audioSource.loop = loop;
            audioSource.Play();
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an unknown name.
        /// </summary>
        public void PlayBgm(string bgm_name, float volume = 0f, bool loop = false, float duration = 0f)
        {
            _bgmAudioSource.Stop();
            _bgmAudioSource.clip = _bgmDictionary[bgm_name];
            _bgmAudioSource.loop = loop;
            _bgmAudioSource.volume = _volume.Mute ? 0f : (volume > 0 ? volume : _volume.Bgm);
            _bgmAudioSource.Play();
            // The fade targets the level just set, so the default of 0 keeps the BGM setting.
            _bgmAudioSource.DOFade(_bgmAudioSource.volume, duration);
        }

        /// <summary>
        /// Fades the volume to 0 over the given duration, and only when music is playing.
        /// </summary>
        public void StopBgm(float duration = 0f)
        {
            if (_bgmAudioSource.isPlaying) _bgmAudioSource.DOFade(0f, duration);
        }

        public void StopSe(string se_name)
        {
            if (!_seAudioSourceDictionary.ContainsKey(se_name)) return;
            _seAudioSourceDictionary[se_name].Stop();
            _seAudioSourceDictionary[se_name].loop = false;
        }

        /// <summary>
        /// The path is chosen from the last requested card, so a TTS utterance is stopped through
        /// the TTS manager and a clip is stopped through the voice source.
        /// </summary>
        public void StopVoice()
        {
            Debug.Log("StopVoice");

            if (_lastSpokenCard == null) return;
            if (UseTts(_lastSpokenCard))
            {
                if (_tts == null) return;
                _tts.StopSpeech();
            }
            else
            {
                if (_voiceAudioSource == null) return;
                _voiceAudioSource.Stop();
            }
        }

        private void AddCard(Card card)
        {
            Debug.Log("AddCard: " + CardQueue.Count + ", " + card.LocalizedDescription());
            // Only the transition to a single item starts playback. Later cards wait until
            // removals bring them to the head.
            if (CardQueue.Count == 1)
            {
                PlayCardVoice(card);
            }
        }

        private void RemoveCard(Card card)
        {
            Debug.Log("RemoveCard");
            // After a removal the new head is spoken, whether the removal came from a finished
            // voice or from outside.
            if (CardQueue.Count >= 1) PlayCardVoice(CardQueue[0]);
        }

        private void ResetCard()
        {
            Debug.Log("ResetCard");
            StopVoice();
            
            if (_cardQueueRemovalTimer != null) _cardQueueRemovalTimer.Dispose();
        }

        private void PlayCardVoice(Card card)
        {
            Debug.Log("PlayCardVoice");
            if (UseTts(card))
            {
                // In the editor, TTS cards produce no sound and no completion callback, so the
                // queue does not advance past them.
                if (Application.isEditor) return;
                StopVoice();
                var text = LocalizeManager.Instance.Localize(card.LocalizeKey);
                var ttsLanguageCode = AppConfig.TtsLanguageCodeDict[PlayerDataStore.Instance.Language];


                var highPitch = 0.5f;
                // Android だけ、librarytを呼出しなので、ピッチ指定を調整する。
                if (Application.platform == RuntimePlatform.Android)
                {
                    highPitch = 1f;
                }

                _lastSpokenCard = card;

                // Completion reaches OnSpeakComplete, which removes the head.
                _tts = FreeTtsManager.Create(text, ttsLanguageCode, highPitch, 1f);
                _tts.OnSpeakComplete += OnSpeakComplete;
            }
            else
            {
                var clip = GetVoiceClip(card);

                _lastSpokenCard = card;
                // A fresh random identifier makes any pending TTS Finish callback fail the
                // identifier check in OnSpeakComplete.
                _lastSpokenId = $"{UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue)}";
                PlayClip(clip);


                // The head is removed after the clip's length in seconds. For example, a 2.5 s
                // clip advances the queue 2.5 s later.
                _cardQueueRemovalTimer = Observable.Timer(System.TimeSpan.FromSeconds(clip.length)).Subscribe(_ =>
                {
                    if (CardQueue.Count >= 1) CardQueue.RemoveAt(0);
                });
            }
        }

        /// <summary>
        /// Original cards and cards with a pronunciation override use clips. Other cards use TTS
        /// only when the current language has a TTS language code.
        /// </summary>
        private bool UseTts(Card card)
        {
            if (card.Category == "original") return false;

            var lang = PlayerDataStore.Instance.Language;
            var key = LocalizeManager.Instance.Localize(card.LocalizeKey);
            if (_pronDict.ContainsKey(lang) && _pronDict[lang].ContainsKey(key))
            {
                // 個別の発音が指定されているカードは読み上げなし
                return false;
            }

            return AppConfig.TtsLanguageCodeDict.Keys.Contains(PlayerDataStore.Instance.Language);
        }

        private void OnSpeakComplete(FreeTtsResult result, string identifier)
        {
            Debug.Log("OnSpeakComplete");

            // Finish removes the head only when its identifier matches the latest Start, so a
            // callback from a cancelled utterance does not remove the next card.
            switch (result)
            {
                case FreeTtsResult.Start:
                    _lastSpokenId = identifier;
                    break;

                case FreeTtsResult.Cancel:
                    break;

                case FreeTtsResult.Finish:
                    // キャンセルされたものが_lastSpokenIdと一致することはないので、多重に発火していても平気っぽそう。
                    if (CardQueue.Count >= 1 && _lastSpokenId == identifier)
                    {
                        CardQueue.RemoveAt(0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Voice playback is muted or set to the Voice level, and it is routed through the
        /// configured mixer group.
        /// </summary>
        public void PlayClip(AudioClip clip)
        {
            _voiceAudioSource.Stop();
            _voiceAudioSource.clip = clip;

            if (_volume.Mute)
            {
                _voiceAudioSource.volume = 0f;
            }
            else
            {
                _voiceAudioSource.volume = _volume.Voice;
            }

            _voiceAudioSource.loop = false;
            _voiceAudioSource.spatialize = false;
            _voiceAudioSource.outputAudioMixerGroup = _audioMixerGroup;
            _voiceAudioSource.Play();
        }

        private AudioClip GetVoiceClip(Card card)
        {
            if (card.Category == "original")
            {
                var data = OriginalCardManager.ReadAllBytes(card.Sound);
                // The clip is mono at MaxFreq with one sample per data element. For example, 44100
                // elements at 44100 Hz last one second.
                var clip = AudioClip.Create(card.Key, data.Length, 1, MaxFreq, false);
                clip.SetData(data, 0);
                return clip;
            }

            var lang = PlayerDataStore.Instance.Language;

            var key = LocalizeManager.Instance.Localize(card.LocalizeKey);
            // The default path is the localized folder plus the card's sound name, under
            // Sounds/Voice.
            var path = LocalizeManager.Instance.LocalizedPath() + "/" + card.Sound;

            if (_pronDict.ContainsKey(lang) && _pronDict[lang].ContainsKey(key))
            {
                // 個別のカードの発音が用意されているか
                path = _pronDict[lang][key];
            }

            return Resources.Load<AudioClip>("Sounds/Voice/" + path);
        }

        private void InitMicrophoneFreq()
        {
            //録音のサンプリング周波数を取得
            int minFreq = 0;
            // A null device name queries the default microphone. Unity reports 0 for both values
            // when any rate is supported, and in that case 44100 is used.
            Microphone.GetDeviceCaps(null, out minFreq, out MaxFreq);
            if (minFreq == 0 && MaxFreq == 0)
            {
                MaxFreq = 44100;
            }
        }

        public float MaxVolume(float[] data)
        {
            // Appending a 0 keeps Max from throwing on an empty array and means the result is
            // never below 0. For example, [-0.3, -0.1] gives 0.
            return data.Concat(new float[1]).Max();
        }

    }
}
