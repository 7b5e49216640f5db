/*
 * Holds only a path setting and has no behaviour of its own.
 */
using UnityEngine;

namespace Utility
{
    public class ScreenshotCapture : MonoBehaviour
    {
        public string _path;
    }
}
