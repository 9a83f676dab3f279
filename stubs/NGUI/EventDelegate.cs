// Stand-in for NGUI's EventDelegate: a callback kept in a list and run by Execute.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;
    // The behaviour the callback belongs to, so a copy made by Instantiate calls the copied behaviour.
    [SerializeField] MonoBehaviour mTarget;
    public bool oneShot;

    public EventDelegate(Callback call)
    {
        mCallback = call;
        mTarget = call != null ? call.Target as MonoBehaviour : null;
    }

    public bool isValid { get { return mCallback != null; } }

    public bool Execute()
    {
        if (mCallback == null) return false;
        if ((object)mTarget != null)
        {
            if (mTarget == null) return false; // destroyed
            if (!ReferenceEquals(mCallback.Target, mTarget))
                mCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, mCallback.Method);
        }
        mCallback();
        return true;
    }

    public bool Equals(Callback call)
    {
        if (mCallback == call) return true;
        return call != null && mCallback != null && (object)mTarget != null && ReferenceEquals(call.Target, mTarget) && call.Method == mCallback.Method;
    }

    // Runs every delegate of the list (a snapshot, so callbacks may change the list); one-shot ones are removed.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del == null) continue;
            if (del.oneShot) list.Remove(del);
            del.Execute();
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    // Adds the callback unless the list already holds it.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(callback)) return d;
        EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        list.Clear();
        return Add(list, callback);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        return list.RemoveAll(d => d != null && d.Equals(callback)) > 0;
    }
}
