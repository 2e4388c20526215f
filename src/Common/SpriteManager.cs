/*
 * Supplies card sprites from a static cache, decoding original card images from file bytes and
 * loading all other images from resources. It also declares the serializable volume settings read
 * by the sound code. A UI helper sets a Text component to a localized string on Start and again
 * after every player data save.
 */
using System.Collections.Generic;
using System.IO;
using UniRx;
using UnityEngine;

namespace Common
{
    public class SpriteManager
    {
        /// <summary>
        /// The cache is keyed by card key and is never cleared. A null result from Resources.Load
        /// is cached too, so it is not retried.
        /// </summary>
        static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public static Sprite GetSprite(Card card)
        {
            var key = card.Key;
            if (!sprites.ContainsKey(key))
            {
                if (card.Category == "original")
                {
                    // The 2×2 size is a placeholder that LoadImage replaces with the image's real
                    // dimensions. The sprite covers the whole texture and pivots on its center.
                    var texture = new Texture2D(2, 2);
                    texture.LoadImage(File.ReadAllBytes(OriginalCardManager.GetPath(card.Image)));
                    sprites[key] = Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(texture.width, texture.height)), 0.5f * Vector2.one);
                }
                else
                {
                    sprites[key] = Resources.Load<Sprite>("Illust/" + card.Image);
                }
                
            }
            return sprites[key];
        }
    }

    [System.Serializable]
    public class SoundVolume
    {
        /// <summary>
        /// When Mute is set, the volume becomes 0 at each play call, whatever the other values are.
        /// </summary>
        public bool Mute;
        public float Bgm = 1f;
        public float Voice = 1f;
        public float Se = 0.4f;
    }

    public class TextLocalizer : MonoBehaviour
    {
        public string Key;
        private UnityEngine.UI.Text text;

        private void Awake()
        {
            text = GetComponent<UnityEngine.UI.Text>();
            // Refreshing after every save shows a language change without reloading the scene.
            PlayerDataStore.SaveObservable.Subscribe(_ =>
            {
                UpdateUi();
            }).AddTo(this);
        }

        private void Start()
        {
            UpdateUi();

        }

        private void UpdateUi()
        {
            if (Key != string.Empty && text != null)
            {
                text.text = LocalizeManager.Instance.Localize(Key);
            }
        }
    }
}
