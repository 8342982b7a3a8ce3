// Stand-in for the native-popups plugin (TheNextFlow.UnityPlugins.MobileNativePopups): the
// device's alert dialog. It is printed with its buttons to standard output; the host answers it
// with MobileNativePopups.Answer(yes), which runs the chosen button's callback.
using System;
using UnityEngine;

namespace TheNextFlow.UnityPlugins
{
    public static class MobileNativePopups
    {
        private static Action onAcceptOpen;
        private static Action onCancelOpen;

        public static void OpenAlertDialog(string title, string message, string accept, string cancel, Action onAccept, Action onCancel)
        {
            onAcceptOpen = onAccept;
            onCancelOpen = onCancel;
            Debug.Log("[Dialog] " + title + " | " + message + " | [" + accept + "] (yes) [" + cancel + "] (no)");
        }

        /// <summary>
        /// Presses the open dialog's accept (yes) or cancel (no) button and closes it.
        /// </summary>
        public static void Answer(bool yes)
        {
            Action chosen = yes ? onAcceptOpen : onCancelOpen;
            if (onAcceptOpen == null && onCancelOpen == null)
            {
                Debug.Log("[Dialog] no dialog is open");
                return;
            }
            onAcceptOpen = null;
            onCancelOpen = null;
            Debug.Log("[Dialog] answered " + (yes ? "yes" : "no"));
            if (chosen != null) chosen();
        }
    }
}
