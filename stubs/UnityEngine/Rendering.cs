// Stand-in for the Unity engine's graphics: renderers, materials, textures, sprites, fonts, the Animator and
// particle systems. Each keeps the state the code sets and reads back; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Sprite : Object { }
    public class GUIStyle { }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }
    }

    public class Renderer : Component
    {
        Material myMaterial;
        bool ownMaterial;
        public bool enabled { get; set; } = true;
        public int sortingOrder;

        public Material sharedMaterial
        {
            get { return myMaterial; }
            set { myMaterial = value; ownMaterial = false; }
        }

        // As in the engine, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    myMaterial = myMaterial == null ? new Material() : new Material(myMaterial);
                    ownMaterial = true;
                }
                return myMaterial;
            }
            set { myMaterial = value; ownMaterial = true; }
        }

        internal override void ResetEngineState() { ownMaterial = false; }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float startWidth = 1;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public float endWidth = 1;

        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
            else points[index] = position;
        }

        public Vector3 GetPosition(int index) => points[index];
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    // The current state is the one last played; a trigger plays the state of its name for TriggerTime seconds,
    // then the animator goes back to the state it played before.
    public class Animator : Behaviour
    {
        const float TriggerTime = 1;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        string played, triggered;
        float triggerEnds;

        string State => triggered != null && EngineLoop.time < triggerEnds ? triggered : played;

        public void Play(string stateName) { Play(stateName, -1, 0); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            played = stateName;
            triggered = null;
        }

        public void SetTrigger(string name)
        {
            triggered = name;
            triggerEnds = EngineLoop.time + TriggerTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(State);
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0;
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;

        internal override void ResetEngineState()
        {
            base.ResetEngineState();
            parameters = new Dictionary<string, object>(parameters);
        }
    }

    // Plays for its duration after Play (always, when it loops), as a one-shot effect does in the engine.
    public class ParticleSystem : Component
    {
        bool playing;
        float startedAt;
        public float startSpeed = 5, duration = 1;
        public bool loop;

        public bool isPlaying => playing && (loop || EngineLoop.time < startedAt + duration);

        public void Play()
        {
            if (isPlaying) return;
            playing = true;
            startedAt = EngineLoop.time;
        }

        public void Stop() { playing = false; }
    }
}
