/*
 * Flies the camera through a list of nodes as an intro, then fades to the title screen. Any
 * Confirm or Pause press skips ahead to the fade. Start snaps the camera to the first node.
 * PanCameraRoutine then eases from each pose to the next over that node's _time and pauses for its
 * _waitDuration. Both paths start the fade only when none is running, so the scene change is not
 * requested twice.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroCamera : MonoBehaviour {
    #region Variables

    // Parameters.
    public float _fadeDelay = 1f;
    public CameraNode[] _cameraNodes;

    // Data.
    private int _nodeIndex;
    private bool _fading;

    [System.Serializable]
    public class CameraNode {
        public string _name;
        public Vector3 _position;
        public Vector3 _angles;
        public float _time;
        public float _waitDuration;
    }

    #endregion

    #region MonoBehaviour implementation

    private IEnumerator Start() {
        transform.position = _cameraNodes[0]._position;
        transform.rotation = Quaternion.Euler(_cameraNodes[0]._angles);
        // The first node is only the starting pose; its _time and _waitDuration are never used. At
        // least one node is required.
        _nodeIndex++;
        yield return StartCoroutine(PanCameraRoutine());

        yield return new WaitForSeconds(_fadeDelay);
        if (!FadeController._controller.Fading) {
            FadeController._controller.FadeOut("Title Screen");
        }
    }

    private void Update() {
        if (!FadeController._controller.Fading) {
            if (InputController.GetKeyPressed(InputKeyType.Confirm, PlayerIndex.Any) ||
                InputController.GetKeyPressed(InputKeyType.Pause, PlayerIndex.Any)) {
                FadeController._controller.FadeOut("Title Screen");
            }
        }
    }

    #endregion

    #region Main implementation

    private IEnumerator PanCameraRoutine() {
        while(_nodeIndex < _cameraNodes.Length) {
            float timer = 0.0f;
            float duration = _cameraNodes[_nodeIndex]._time;
            var oldPos = transform.position;
            var oldRot = transform.rotation;
            var newPos = _cameraNodes[_nodeIndex]._position;
            var newRot = Quaternion.Euler(_cameraNodes[_nodeIndex]._angles);

            // A node with a _time of zero skips this loop, so the camera never moves to that
            // node's pose.
            while (timer < duration) {
                // Clamping makes the last frame land exactly on the target, e.g. with a duration
                // of 2, a timer of 1.98 plus 0.05 becomes 2.
                timer = Mathf.Min(timer + Time.deltaTime, duration);
                // The 0 to 1 fraction passes through MathHelper.SmoothLerpAmount before it drives
                // both the position and rotation blends.
                float lerp = MathHelper.SmoothLerpAmount(timer / duration);
                transform.position = Vector3.Lerp(oldPos, newPos, lerp);
                transform.rotation = Quaternion.Lerp(oldRot, newRot, lerp);
                yield return null;
            }

            yield return new WaitForSeconds(_cameraNodes[_nodeIndex]._waitDuration);
            _nodeIndex++;
        }
    }

    #endregion
}
