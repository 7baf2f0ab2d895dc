// Stand-in for the rest of the Unity engine that the game's scripts call: time, log, input, saved
// data, bodies, colliders, animation, sound, GUI and the inspector's attributes. There is no
// physics simulation, rendering or device: the host sets the time, the axes and the triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Input
    {
        // The joystick is a device: the host sets its axes here.
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    // Saved data, kept as key=value lines in a plain text file so that it lasts from one run to the next.
    public static class PlayerPrefs
    {
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";

        static Dictionary<string, int> Load() => !File.Exists(path) ? new Dictionary<string, int>() :
            File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));

        public static bool HasKey(string key) => Load().ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            var all = Load();
            all[key] = value;
            File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public Vector3 velocity;

        // A force acts for one physics step of 0.02 s on a body of mass 1.
        public void AddForce(Vector3 force) => velocity += force * 0.02f;
    }

    public class Collider : Component { }

    public class CapsuleCollider : Collider { }

    // Legacy animation: a state for each clip that the inspector gives it, and the clip now playing.
    public class Animation : Component, IEnumerable
    {
        private readonly List<AnimationState> states = new List<AnimationState>();
        private string playing;

        public void AddClip(string clipName) => states.Add(new AnimationState { name = clipName });
        public AnimationState this[string clipName] => states.Find(s => s.name == clipName);
        public bool IsPlaying(string clipName) => playing == clipName;
        public void CrossFade(string clipName) => playing = clipName;
        public IEnumerator GetEnumerator() => states.GetEnumerator();
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1;
    }

    public class AudioSource : Component
    {
        public void Play() => Debug.Log("sound: " + gameObject.name);
    }

    public class GUITexture : Component
    {
        public Color color;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}
