/*
 * Persists game progress as one pretty-printed JSON file in Unity's persistent data folder, and
 * stores each photo as a separate PNG file next to it. SaveData holds a version string and an
 * array of slots. Each SaveSlot keeps a play count, a phone flag, an update timestamp and a list
 * of PhotoData entries that refer to their image files by absolute path. DataManager reads the
 * file once when it is constructed, hands out the selected slot on request, and writes the whole
 * in-memory SaveData back only when Save is called. Images, by contrast, are written to disk as
 * soon as a photo is added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mai;
using Mai.Clone;
using Mai.Extensions;
using Mai.Runtime.Render;
using UnityEngine;
using Screenshot = Mai.Runtime.Render.Screenshot;

namespace Cooking
{
    [Serializable]
    public class SaveData : IClone<SaveData>
    {
        public string version;
        public SaveSlot[] saveSlots;
        public CachedValue<bool> test = new CachedValue<bool>();

        /// <summary>
        /// Slots start out null and are created lazily by DataManager.GetCurrentSlot; the version
        /// is stamped from Application.version.
        /// </summary>
        public SaveData(int slotCount)
        {
            version = Application.version;
            saveSlots = new SaveSlot[slotCount];
        }

        private SaveData()
        {
        }

        /// <summary>
        /// Slots are deep-cloned through their own Clone. The test field is not copied, so the
        /// clone keeps the value from its field initializer.
        /// </summary>
        public SaveData Clone()
        {
            return new SaveData
            {
                version = version,
                saveSlots = saveSlots.DeepClone()
            };
        }

        public void SetSlot(int index, SaveSlot slot)
        {
            saveSlots[index] = slot;
        }
    }

    [Serializable]
    public class SaveSlot : IClone<SaveSlot>
    {
        public int updateTime;
        public int levelsPlayed;
        public List<PhotoData> photos;
        public bool hasUsedPhone;

        public SaveSlot()
        {
            updateTime = DataManager.GetTimeStamp();
            photos = new List<PhotoData>();
        }

        /// <summary>
        /// updateTime is not copied, so the constructor stamps the clone with the current time; the
        /// photo list is deep-cloned entry by entry.
        /// </summary>
        public SaveSlot Clone()
        {
            return new SaveSlot
            {
                levelsPlayed = levelsPlayed,
                photos = photos.DeepClone(),
                hasUsedPhone = hasUsedPhone,
            };
        }

        /// <summary>
        /// The PNG is written to disk immediately and updateTime is refreshed, but the slot itself
        /// reaches disk only on the next DataManager.Save.
        /// </summary>
        public void AddPhoto(Texture2D texture, Vector3 localPosition, Quaternion localRotation)
        {
            updateTime = DataManager.GetTimeStamp();
            var data = PhotoData.Create(texture, localPosition, localRotation);
            photos.Add(data);
        }
    }

    [Serializable]
    public class PhotoData : IClone<PhotoData>
    {
        public string path;

        public Vector3 localPosition;
        public Quaternion localRotation;

        public PhotoData Clone()
        {
            return new PhotoData()
            {
                path = path,
                localPosition = localPosition,
                localRotation = localRotation
            };
        }

        public Texture2D LoadTexture()
        {
            var bytes = File.ReadAllBytes(path);
            // The 1x1 size is only a placeholder, because LoadImage resizes the texture to the
            // dimensions of the decoded image.
            var texture = new Texture2D(1, 1);
            texture.LoadImage(bytes);
            return texture;
        }

        public static PhotoData Create(Texture2D texture, Vector3 localPosition, Quaternion localRotation)
        {
            return new PhotoData
            {
                path = DataManager.SaveImageToFile(texture),
                localPosition = localPosition,
                localRotation = localRotation
            };
        }
    }

    /// <summary>
    /// 与磁盘交互，保存和读取游戏数据
    /// </summary>
    public class DataManager
    {
        protected const string saveFileName = "save.json";
        private static DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        protected string saveFilePath;
        
        protected SaveData data;

        protected int currentSlotIndex;

        protected const int slotTotalCount = 3;

        public DataManager()
        {
            saveFilePath = GetPath(saveFileName);
            data = LoadData(saveFilePath);
        }

        public void SetCurrentSlot(int index)
        {
            currentSlotIndex = index;
        }

        /// <summary>
        /// Creates and stores the slot on first access. An index outside the slot array throws
        /// IndexOutOfRangeException here.
        /// </summary>
        public SaveSlot GetCurrentSlot()
        {
            if (data.saveSlots[currentSlotIndex] == null)
            {
                data.saveSlots[currentSlotIndex] = new SaveSlot();
            }
            
            return data.saveSlots[currentSlotIndex];
        }

        public void Save()
        {
            SaveData(saveFilePath);
        }

        /// <summary>
        /// A missing file yields fresh data with three empty slots. Since IsVersionCompatible
        /// accepts every string, an existing file is returned as parsed and the backup branch does
        /// not run.
        /// </summary>
        protected SaveData LoadData(string path)
        {
            if (File.Exists(path))
            {
                var json = File.ReadAllText(path);
                var data = JsonUtility.FromJson<SaveData>(json);
                if (IsVersionCompatible(data.version))
                {
                    return data;
                }
                else
                {
                    BackupData();
                }
            }
            
            return new SaveData(slotTotalCount);
        }

        protected void SaveData(string path)
        {
            var json = JsonUtility.ToJson(data, true);
            File.WriteAllText(path, json);
        }

        public void BackupData()
        {
            // The name has one-second resolution and File.Copy does not overwrite. The copy
            // therefore needs the save file to exist and no backup to have been made in the same
            // second.
            var filename = GetPath($"save.{DateTime.Now:yyyy-MM-dd_HHmmss}.json");
            File.Copy(saveFilePath, filename);
        }

        public void RemoveData()
        {
            // Only the file is removed; the in-memory data stays, and the next Save writes it
            // back.
            File.Delete(saveFilePath);
        }

        public static bool IsVersionCompatible(string version)
        {
            return true;
        }

        public static string GetPath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        public static string SaveImageToFile(Texture2D texture)
        {
            // A unique suffix keeps photos taken within the same second apart.
            var path = GetPath($"Photo_{DateTime.Now:yyyy-MM-dd_HHmmss}_{Guid.NewGuid():N}.png");
            Screenshot.SaveToFile(texture, path);
            return path;
        }

        public static int GetTimeStamp()
        {
            // Whole seconds since the Unix epoch in UTC, truncated to int.
            return (int)(DateTime.UtcNow - epochStart).TotalSeconds;
        }
    }
}
