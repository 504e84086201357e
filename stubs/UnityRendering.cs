// Stand-in for Unity's cameras, UI, events, scene loading and PlayerPrefs (not rebuilt): the
// members that src/ calls. Nothing is drawn; the host reads the state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>
        /// The first active, enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        /// <summary>
        /// A pinhole with a 60 degree vertical view onto a 1920x1080 screen; z is the depth.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = 0.5f / (float)Math.Tan(Math.PI / 6);
            return new Vector3(0.5f + focal * v.x / v.z * 1080 / 1920, 0.5f + focal * v.y / v.z, v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * 1920, v.y * 1080, v.z);
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    /// <summary>
    /// Kept in a file that the host names, written at each change.
    /// </summary>
    public static class PlayerPrefs
    {
        static string file = "playerprefs.txt";
        static Dictionary<string, int> values;

        public static string path
        {
            get { return file; }
            set { file = value; values = null; }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                return values ?? (values = File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>());
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color;
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            calls.ToList().ForEach(call => call());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        /// <summary>
        /// At the frame's end the scene's objects go and the host's builder for the index makes
        /// the new one.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}
