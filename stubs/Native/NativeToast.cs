// Stand-in for the device's native dialog (AppliExtention.NativeToast). No dialog opens here: the dialog shown
// is recorded, and the host or a test presses its buttons through PressPositive and PressNegative.
using System;
using UnityEngine;

namespace AppliExtention
{
    public static class NativeToast
    {
        static Action positive, negative;

        /// <summary>The dialog on screen as title, message, positive and negative button; null when none is.</summary>
        public static string[] Shown { get; private set; }

        public static void Dialog(string title, string message, string positive, string negative)
        {
            Shown = new[] { title, message, positive, negative };
            Debug.Log("Dialog: " + title + " / " + message + " [" + positive + "] [" + negative + "]");
        }

        public static void SetDialogEvent(Action onPositive, Action onNegative)
        {
            positive = onPositive;
            negative = onNegative;
        }

        public static void PressPositive() => Press(positive);
        public static void PressNegative() => Press(negative);

        static void Press(Action button)
        {
            Shown = null;
            positive = negative = null;
            button?.Invoke();
        }
    }
}
