/*
 * Keeps one multicast delegate per event in a static dictionary. StartListening combines a
 * listener in, StopListening removes its last added copy, and TriggerEvent calls them all in the
 * order they were added.
 */
using System;
using System.Collections.Generic;

public enum LANRIDOREvent
{
    UPDATE_GUI
}

public class LANRIDOREventManager
{
    static Dictionary<LANRIDOREvent, Action> listeners = new Dictionary<LANRIDOREvent, Action>();

    public static void StartListening(LANRIDOREvent e, Action listener)
    {
        Action current;
        listeners.TryGetValue(e, out current);
        // For a new event TryGetValue leaves current null, and null + listener is just the
        // listener.
        listeners[e] = current + listener;
    }

    public static void StopListening(LANRIDOREvent e, Action listener)
    {
        Action current;
        if (listeners.TryGetValue(e, out current))
            listeners[e] = current - listener;
    }

    public static void TriggerEvent(LANRIDOREvent e)
    {
        Action current;
        if (listeners.TryGetValue(e, out current) && current != null)
            current();
    }
}
