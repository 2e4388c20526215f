/*
 * Manages the files behind user-created cards. WriteAllBytes stores recorded samples as raw floats
 * in a temp file, and CreateCard copies the temp image and audio into persistent storage under a
 * new GUID name. Remove deletes those two files, and ReadAllBytes turns a stored file back into
 * samples. Both temp files must exist before CreateCard, because File.Copy throws when the source
 * is missing.
 */
using UnityEngine;
using System.IO;
using System;

namespace Common {
    public class OriginalCardManager {
        public static readonly string TempImageFile = Application.temporaryCachePath + "/tempImage";
        /// <summary>
        /// Despite the .mp3 extension, this file holds the raw 4-byte floats written by
        /// WriteAllBytes.
        /// </summary>
        public static readonly string TempAudioFile = Application.temporaryCachePath + "/temp.mp3";

        public static Card CreateCard(string description) {
            // A new GUID is used as the card id and as the base name of both files, so each card
            // gets its own image and sound file.
            var fileName = Guid.NewGuid().ToString();
            var newCard = new Card(fileName, fileName + ".png", fileName + ".mp3", description, "original");
            Save(newCard);
            return newCard;
        }

        private static void Save(Card card) {
            File.Copy(TempImageFile, GetPath(card.Image), true);
            File.Copy(TempAudioFile, GetPath(card.Sound), true);
        }

        public static void Remove(Card card) {
            File.Delete(GetPath(card.Image));
            File.Delete(GetPath(card.Sound));
        }

        /// <summary>
        /// Each float takes 4 bytes in the machine's byte order from BitConverter. For example,
        /// 1000 samples give a 4000-byte file.
        /// </summary>
        public static void WriteAllBytes(float[] samples) {
            byte[] arrays = new byte[samples.Length * 4];
            for (int i = 0; i < samples.Length; i++) {
                var bytes = BitConverter.GetBytes(samples[i]);
                for (int j = 0; j < bytes.Length; j++) {
                    arrays[i * 4 + j] = bytes[j];
                }
            }
            File.WriteAllBytes(TempAudioFile, arrays);
        }

        /// <summary>
        /// Reads from persistent storage, not the temp path. Integer division drops trailing bytes,
        /// so a 4002-byte file gives 1000 floats.
        /// </summary>
        public static float[] ReadAllBytes(string fileName) {
            byte[] arrays = File.ReadAllBytes(GetPath(fileName));
            float[] dst = new float[arrays.Length / 4];
            for (int i = 0; i < dst.Length; i++) {
                dst[i] = BitConverter.ToSingle(arrays, i * 4);
            }
            return dst;
        }

        public static string GetPath(string fileName) {
            return Path.Combine(Application.persistentDataPath, fileName);
        }
    }
}
