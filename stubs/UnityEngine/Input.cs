// A plain stand-in for Unity's engine API (no renderer, no physics solver, no audio output):
// input, which the host sets for the coming step.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        A, C, G, X, Z, Space
    }

    public static class Input
    {
        // Set by the host for the coming step.
        public static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        public static readonly HashSet<string> heldButtons = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static string[] joystickNames = new string[0];

        private static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        private static readonly HashSet<string> buttonsBefore = new HashSet<string>();

        /// <summary>
        /// An axis that is not set reads 0 here, while Unity throws for a name missing from its
        /// input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetKey(KeyCode key) => heldKeys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => heldKeys.Contains(key) && !keysBefore.Contains(key);
        public static bool GetButton(string buttonName) => heldButtons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => heldButtons.Contains(buttonName) && !buttonsBefore.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !heldButtons.Contains(buttonName) && buttonsBefore.Contains(buttonName);
        public static string[] GetJoystickNames() => joystickNames;

        internal static void RollOver()
        {
            keysBefore.Clear();
            keysBefore.UnionWith(heldKeys);
            buttonsBefore.Clear();
            buttonsBefore.UnionWith(heldButtons);
        }

        internal static void Clear()
        {
            heldKeys.Clear();
            heldButtons.Clear();
            axes.Clear();
            joystickNames = new string[0];
            RollOver();
        }
    }
}
