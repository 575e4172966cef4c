// Stand-in for UnityEngine, the engine that hosts the input module's scripts. It holds only what
// src/ calls, plus the host's part: the screen size, the mouse and keys held, the scene's objects
// and Engine.Frame, which steps one frame and runs the MonoBehaviours as Unity would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float sqrMagnitude => x * x + y * y;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3();
        public float sqrMagnitude => x * x + y * y + z * z;

        public Vector3 normalized
        {
            get
            {
                var length = (float)Math.Sqrt(sqrMagnitude);
                return length > 1e-5f ? new Vector3(x / length, y / length, z / length) : zero;
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var toTarget = target - current;
            var distance = (float)Math.Sqrt(toTarget.sqrMagnitude);
            if (distance == 0 || distance <= maxDistanceDelta)
            {
                return target;
            }

            var step = maxDistanceDelta / distance;
            return new Vector3(current.x + toTarget.x * step, current.y + toTarget.y * step, current.z + toTarget.z * step);
        }
    }

    public struct Rect
    {
        public float xMin, yMin, xMax, yMax;

        public Rect(float x, float y, float width, float height)
        {
            xMin = x;
            yMin = y;
            xMax = x + width;
            yMax = y + height;
        }

        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here for the host; Unity's Screen.width and Screen.height are read-only.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        // No time scale here, so real time is game time.
        public static float realtimeSinceStartup => time;

        internal static void Advance(float frameLength)
        {
            deltaTime = frameLength;
            time += frameLength;
            frameCount++;
        }
    }

    /// <summary>
    /// The mouse and the keyboard: the host holds and releases keys, mouse buttons ("mouse 0") and
    /// buttons by name; queries see the state of the current frame.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static HashSet<string> thisFrame = new HashSet<string>();
        static HashSet<string> lastFrame = new HashSet<string>();

        /// <summary>
        /// Settable here; Unity's Input.mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static void SetKey(string name, bool down)
        {
            if (down) held.Add(name);
            else held.Remove(name);
        }

        public static void SetMouseButton(int button, bool down) => SetKey("mouse " + button, down);

        internal static void Roll()
        {
            lastFrame = thisFrame;
            thisFrame = new HashSet<string>(held);
        }

        public static bool GetKey(string name) => thisFrame.Contains(name);
        public static bool GetKeyDown(string name) => thisFrame.Contains(name) && !lastFrame.Contains(name);
        public static bool GetKeyUp(string name) => !thisFrame.Contains(name) && lastFrame.Contains(name);
        /// <summary>
        /// Any name is a button in this stub, the same as a key. Unity looks buttons up in its
        /// Input Manager and throws an ArgumentException for one that is not set up.
        /// </summary>
        public static bool GetButton(string name) => GetKey(name);
        public static bool GetButtonDown(string name) => GetKeyDown(name);
        public static bool GetButtonUp(string name) => GetKeyUp(name);
        public static bool GetMouseButton(int button) => GetKey("mouse " + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown("mouse " + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp("mouse " + button);
        public static bool anyKeyDown => thisFrame.Any(name => !lastFrame.Contains(name));
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void LogErrorFormat(string format, params object[] args) => Console.Error.WriteLine(format, args);
    }

    public class Object
    {
        /// <summary>The live components of the scene, in the order they were added.</summary>
        internal static readonly List<Component> Scene = new List<Component>();

        public static T[] FindObjectsOfType<T>() where T : Object => Scene.OfType<T>().ToArray();

        /// <summary>As in Unity, the array's element type is the type asked for.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Scene.Where(type.IsInstanceOfType).ToArray();
            var result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }

        /// <summary>Takes a component, or a GameObject with all its components, out of the scene.</summary>
        public static void Destroy(Object obj)
        {
            // Removal is immediate here and calls only OnDestroy. Unity delays destruction until
            // the end of the frame and calls OnDisable before OnDestroy.
            var components = obj is GameObject gameObject ? gameObject.Components.ToList() : new List<Component> { (Component)obj };
            foreach (var component in components)
            {
                Scene.Remove(component);
                component.gameObject.Components.Remove(component);
                Engine.Call(component, "OnDestroy");
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public GameObject()
        {
            transform = new Transform { gameObject = this };
        }

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            Components.Add(component);
            Scene.Add(component);
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Canvas : Component
    {
    }

    public class CanvasGroup : Component
    {
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>
    /// An unrotated camera looking along +z; a screen point's z is the distance along z from the
    /// camera.
    /// </summary>
    public class Camera : Component
    {
        /// <summary>
        /// This stub takes the first camera added. Unity's Camera.main is the first enabled camera
        /// tagged MainCamera, and null when there is none.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();

        public bool orthographic { get; set; }
        /// <summary>Half the screen height, in world units.</summary>
        public float orthographicSize { get; set; } = 5;
        /// <summary>The vertical field of view, in degrees.</summary>
        public float fieldOfView { get; set; } = 60;

        float PixelsPerUnit(float depth)
        {
            var halfHeight = orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360);
            return Screen.height / 2f / halfHeight;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var relative = position - transform.position;
            var scale = PixelsPerUnit(relative.z);
            return new Vector3(Screen.width / 2f + relative.x * scale, Screen.height / 2f + relative.y * scale, relative.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var scale = PixelsPerUnit(position.z);
            return transform.position + new Vector3((position.x - Screen.width / 2f) / scale, (position.y - Screen.height / 2f) / scale, position.z);
        }
    }

    public class WaitWhile
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public bool keepWaiting => predicate();
    }

    /// <summary>The host's frame loop.</summary>
    public static class Engine
    {
        /// <summary>
        /// Advances Time and Input by one frame, then calls Start once and then Update on each live
        /// MonoBehaviour, in the order they were added.
        /// </summary>
        public static void Frame(float frameLength)
        {
            Time.Advance(frameLength);
            Input.Roll();
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }

                Call(behaviour, "Update");
            }
        }

        internal static void Call(Object target, string method) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
    }
}
