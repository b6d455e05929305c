using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Template.Helpers
{
    /// <summary>
    /// Shared helpers: string checks, JSON loading and copying through Newtonsoft.Json, Resources
    /// text and sprites, UI text/sprite updates, child lists and small transform and input checks.
    /// </summary>
    public static class Tools
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

        /// <summary>The value, or the fallback when the value is null or empty.</summary>
        public static string OrDefault(this string value, string fallback) => string.IsNullOrEmpty(value) ? fallback : value;

        public static bool IsEven(this int value) => value % 2 == 0;

        public static bool RandomBool(bool debugOn)
        {
            bool value = UnityEngine.Random.Range(0, 2) == 0;
            if (debugOn)
                Debug.Log("RandomBool: " + value);
            return value;
        }

        public static bool EqualCount<T>(ICollection<T> first, ICollection<T> second) => (first?.Count ?? 0) == (second?.Count ?? 0);

        #region JSON
        /// <summary>A deep copy made by writing the object to JSON and reading it back.</summary>
        public static T CloneJson<T>(T source)
        {
            if (source == null)
                return default;
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }

        /// <summary>
        /// Reads json as T. On failure the reason is in error and the result is default; the first
        /// argument only gives the type.
        /// </summary>
        public static T TryJsonConvertDeserialize<T>(T typeHint, string json, out string error)
        {
            error = null;
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception e)
            {
                error = e.Message;
                return default;
            }
        }

        /// <summary>
        /// Reads a Resources JSON file into the model: its values replace the model's, or with
        /// forceReset the file alone makes a new model. A missing or unreadable file leaves the
        /// model as it was.
        /// </summary>
        public static T LoadDataModelFromJsonFile<T>(T model, string resourcePath, bool debugOn = false, bool forceReset = false)
        {
            string json = LoadResourceTextAsset(resourcePath, debugOn, false);
            if (json == null)
                return model;
            try
            {
                if (forceReset || model == null || typeof(T).IsValueType || model is System.Collections.IEnumerable)
                    return JsonConvert.DeserializeObject<T>(json);
                JsonConvert.PopulateObject(json, model, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
                return model;
            }
            catch (JsonException e)
            {
                Debug.LogError("LoadDataModelFromJsonFile " + resourcePath + ": " + e.Message);
                return model;
            }
        }

        /// <summary>Writes the model as JSON to persistentDataPath/filePath.json.</summary>
        public static void SaveDataModelToJsonFile<T>(T model, string filePath, bool prettyPrint, bool debugOn)
        {
            string path = Path.Combine(Application.persistentDataPath, filePath + ".json");
            string json = JsonConvert.SerializeObject(model, prettyPrint ? Formatting.Indented : Formatting.None);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, json);
            if (debugOn)
                Debug.Log("Saved " + path + "\n" + json);
        }

        /// <summary>The value that replaces a call's data model, such as a ping's result.</summary>
        public static object ReturnDataModel(object dataModel, object value) => value ?? dataModel;
        #endregion

        #region Resources
        public static string LoadResourceTextAsset(string path, bool debugFilename, bool debugContent)
        {
            if (debugFilename)
                Debug.Log("Load TextAsset: " + path);
            TextAsset textAsset = Resources.Load<TextAsset>(path);
            if (textAsset == null)
            {
                Debug.LogWarning("TextAsset not found: " + path);
                return null;
            }
            if (debugContent)
                Debug.Log(textAsset.text);
            return textAsset.text;
        }

        public static Sprite LoadResourceSprite(string path)
        {
            Sprite sprite = Resources.Load<Sprite>(path);
            if (sprite == null)
                Debug.LogWarning("Sprite not found: " + path);
            return sprite;
        }
        #endregion

        #region UI
        public static void UpdateText(TMP_Text text, string value)
        {
            if (text != null)
                text.text = value;
        }

        public static void UpdateSprite(Image image, Sprite sprite)
        {
            if (image != null)
                image.sprite = sprite;
        }

        public static void SetMaterial(Image image, Material material)
        {
            if (image != null)
                image.material = material;
        }

        public static void SetImageMaterialVariable(Image image, string property, bool value, bool debugOn)
        {
            if (image == null || image.material == null)
                return;
            image.material.SetFloat(property, value ? 1f : 0f);
            if (debugOn)
                Debug.Log(image.name + " material " + property + " = " + value);
        }
        #endregion

        #region Transforms
        public static List<Transform> ChildList(Transform parent)
        {
            var children = new List<Transform>();
            foreach (Transform child in parent)
                children.Add(child);
            return children;
        }

        /// <summary>The T component of each direct child that has one, in sibling order.</summary>
        public static List<T> ReturnChildListMonoBehaviour<T>(Transform parent) where T : Component =>
            ChildList(parent).Select(child => child.GetComponent<T>()).Where(component => component != null).ToList();

        /// <summary>Puts the transform under parent, at its origin, with the given uniform scale.</summary>
        public static void PositionToParent(this Transform transform, Transform parent, float scale)
        {
            transform.SetParent(parent, false);
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one * scale;
        }

        /// <summary>Which side of self the other transform is on, along the orientation.</summary>
        public static Direction RelativeDirection(Transform self, Transform other, Orientation orientation)
        {
            Vector3 delta = other.position - self.position;
            bool horizontal = orientation == Orientation.horizontal || (orientation == Orientation.both && Mathf.Abs(delta.x) >= Mathf.Abs(delta.y));
            if (orientation == Orientation.none)
                return Direction.none;
            if (horizontal)
                return delta.x < 0 ? Direction.left : Direction.right;
            return delta.y < 0 ? Direction.down : Direction.up;
        }

        /// <summary>Turns the transform to face the direction, up being no rotation.</summary>
        public static void RotateByDirection(Transform transform, Direction direction)
        {
            float angle = direction == Direction.left ? 90f : direction == Direction.down ? 180f : direction == Direction.right ? 270f : 0f;
            transform.eulerAngles = new Vector3(0, 0, angle);
        }
        #endregion

        #region Platform and input
        public static bool IsMobilePlatform(RuntimePlatform platform) => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;

        public static bool AnyKeyCodeDown(KeyCode[] keyCodes, bool debugOn)
        {
            if (keyCodes == null)
                return false;
            foreach (KeyCode keyCode in keyCodes)
            {
                if (Input.GetKeyDown(keyCode))
                {
                    if (debugOn)
                        Debug.Log("KeyCode down: " + keyCode);
                    return true;
                }
            }
            return false;
        }

        /// <summary>A name that can be a file name on every platform the game runs on.</summary>
        public static bool IsValidFilename(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName) || fileName.Trim('.').Length == 0)
                return false;
            return fileName.IndexOfAny("<>:\"/\\|?*".ToCharArray()) < 0 && !fileName.Any(char.IsControl);
        }
        #endregion
    }
}
