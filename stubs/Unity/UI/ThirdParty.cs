// Stands in for third-party assets: Ultimate Orbit Camera, Easy Motion (EMOpenCloseMotion,
// EMSimpleMotion), the JSONObject library and the in-game log viewer (Reporter).
using UnityEngine;

public class UltimateOrbitCamera : MonoBehaviour
{
    public float initialAngleX;
}

public class EMOpenCloseMotion : MonoBehaviour
{
    public string lastState;

    public void Open() => Record("Open");
    public void Close() => Record("Close");

    /// <summary>
    /// Open and Close only store and print the state here, whereas the Easy Motion component plays
    /// the motion.
    /// </summary>
    void Record(string state)
    {
        lastState = state;
        Engine.Out.WriteLine("Motion " + name + " " + state);
    }
}

public class EMSimpleMotion : MonoBehaviour
{
    public string lastAction, lastMotion;

    public void PlayMotion(string motionName) => Record("Play", motionName);
    public void RewindMotion(string motionName) => Record("Rewind", motionName);
    public void Reset(string motionName) => Record("Reset", motionName);

    void Record(string action, string motionName)
    {
        lastAction = action;
        lastMotion = motionName;
        Engine.Out.WriteLine("Motion " + name + " " + action + " " + motionName);
    }
}

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type;

    public JSONObject(Type t) { type = t; }
}

public class Reporter : MonoBehaviour
{
    public int drawCount;

    public void OnGUIDraw() { drawCount++; }
}
