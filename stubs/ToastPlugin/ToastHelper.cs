// Stand-in for the ToastPlugin library (a device toast): ToastHelper.ShowToast prints the toast's text.
using UnityEngine;

namespace ToastPlugin
{
    public static class ToastHelper
    {
        public static void ShowToast(string text, bool isLong)
        {
            Debug.Log("Toast: " + text);
        }
    }
}
