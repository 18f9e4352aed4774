/*
 * Keeps one combined delegate per event in a static dictionary, so handlers stay registered until
 * they are removed. Adding a handler joins it to any existing ones. Removing the last handler
 * stores null, and Broadcast on an event with no handlers does nothing.
 */
using System;
using System.Collections.Generic;

namespace GGJ2021
{
    public static class Messenger
    {
        private static readonly Dictionary<Events, Action> listeners = new Dictionary<Events, Action>();

        public static void AddListener(Events eventType, Action handler)
        {
            listeners[eventType] = listeners.GetValueOrDefault(eventType) + handler;
        }

        public static void RemoveListener(Events eventType, Action handler)
        {
            listeners[eventType] = listeners.GetValueOrDefault(eventType) - handler;
        }

        public static void Broadcast(Events eventType)
        {
            listeners.GetValueOrDefault(eventType)?.Invoke();
        }
    }
}
