/*
 * Holds only a dialog visibility flag and has no methods.
 */
using UnityEngine;

namespace Utility
{
    public class TimeRecorder : MonoBehaviour
    {
        private bool _showDialog;
    }
}
