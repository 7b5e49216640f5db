/*
 * Provides debug-only camera shots of the current stage: while debug mode is on, keys 1, 2 and 3
 * start an orbit, a straight pan or a flight along a four-point Bezier curve. Each shot first
 * hides the HUD and player and disables the camera controller. Clearing the pan flag also blocks
 * another shot until the objects are re-enabled. The orbit and pan frame the stage using the
 * combined renderer bounds of the stage instance.
 */
using System.Collections;
using UnityEngine;

namespace Utility
{
    public class CameraPanner : MonoBehaviour
    {
        public float _panDuration = 8;
        public Transform[] _bezierPoints; 
        private bool _canPan = true;

        private void Update()
        {
            if (DebugController.Enabled && _canPan)
            {
                if (Input.GetKeyDown(KeyCode.Alpha1)) RotateCamera();
                if (Input.GetKeyDown(KeyCode.Alpha2)) PanCamera();
                if (Input.GetKeyDown(KeyCode.Alpha3)) BezierCamera();
            }
        }

        private void RotateCamera()
        {
            StartCoroutine(RotateCameraRoutine());
        }

        private void PanCamera()
        {
            StartCoroutine(PanCameraRoutine());
        }

        private void BezierCamera()
        {
            StartCoroutine(BezierCameraRoutine());
        }

        private IEnumerator RotateCameraRoutine()
        {
            ActivateGameObjects(false);
            Bounds stageBounds = GetStageBounds();
            Camera cam = Camera.main;
            float randAngle = Random.value * 360;
            // The camera sits one footprint diagonal out horizontally and twice the stage height
            // up, at a random compass angle; a 30 by 40 footprint puts it 50 units out.
            float distZ = new Vector2(stageBounds.size.x, stageBounds.size.z).magnitude;
            cam.transform.position = stageBounds.center + MathHelper.DegreesToVector3(randAngle) * distZ + Vector3.up * stageBounds.size.y * 2;
            // The rate is set so the whole shot sweeps a quarter circle, in a random direction;
            // with the default 8 seconds that is 11.25 degrees per second.
            float angles = 90 / _panDuration;
            if (Random.value > 0.5)
                angles *= -1;
            float timer = 0;
            while (timer < _panDuration)
            {
                timer = Mathf.Min(timer + Time.deltaTime, _panDuration);
                cam.transform.position = cam.transform.position.RotatePointAroundPivot(stageBounds.center, Vector3.up * angles * Time.deltaTime);
                cam.transform.LookAt(stageBounds.center);
                yield return null;
            }
            ActivateGameObjects(true);
        }

        private IEnumerator PanCameraRoutine()
        {
            ActivateGameObjects(false);
            Bounds stageBounds = GetStageBounds();
            Camera cam = Camera.main;
            float randAngle = Random.value * 360;
            float distZ = new Vector2(stageBounds.size.x, stageBounds.size.z).magnitude;
            cam.transform.position = MathHelper.DegreesToVector3(randAngle) * distZ + Vector3.up * stageBounds.size.y * 2;
            cam.transform.LookAt(stageBounds.center);
            Vector3 initPos = cam.transform.position;
            // The end point is the start rotated half a turn about the stage centre. The camera
            // moves on the straight line between them and keeps the orientation it was given at
            // the start.
            Vector3 destPos = cam.transform.position.RotatePointAroundPivot(stageBounds.center, Vector3.up * 180f);
            float timer = 0;
            while (timer < _panDuration)
            {
                timer = Mathf.Min(timer + Time.deltaTime, _panDuration);
                cam.transform.position = Vector3.Lerp(initPos, destPos, timer / _panDuration);
                yield return null;
            }
            ActivateGameObjects(true);
        }

        private IEnumerator BezierCameraRoutine()
        {
            ActivateGameObjects(false);
            var stage = Player.GetPlayer(PlayerIndex.Any)._runController._instantiatedStage;
            stage.gameObject.SetActive(false);
            Camera cam = Camera.main;
            cam.fieldOfView = 80;

            Vector3 prevPos = cam.transform.position;
            float timer = 0;
            while (timer < _panDuration)
            {
                timer = Mathf.Min(timer + Time.deltaTime, _panDuration);
                // Control points are read every frame, so moving them during the shot bends the
                // rest of the path.
                Vector3 p0 = _bezierPoints[0].position;
                Vector3 p1 = _bezierPoints[1].position;
                Vector3 p2 = _bezierPoints[2].position;
                Vector3 p3 = _bezierPoints[3].position;
                // Progress along the curve goes through SmoothLerpEnd. The rotation goes through
                // SmoothLerpAmount, blending from a 45 degree downward pitch to a slight upward
                // tilt.
                cam.transform.position = GetPointOnBezierCurve(p0, p1, p2, p3, MathHelper.SmoothLerpEnd(timer / _panDuration));
                Quaternion rot = Quaternion.LookRotation(cam.transform.position - prevPos, Vector3.up);
                cam.transform.rotation = Quaternion.Lerp(Quaternion.Euler(45, 0, 0), Quaternion.Euler(-22.5f, -20, 2), MathHelper.SmoothLerpAmount(timer / _panDuration));
                prevPos = cam.transform.position;
                yield return null;
            }
        }

        private void ActivateGameObjects(bool activate)
        {
            _canPan = activate;
            Camera.main.GetComponent<CameraController>().enabled = activate;
            StageController._controller._hud.gameObject.SetActive(activate);
            Player.GetPlayer(PlayerIndex.Any).gameObject.SetActive(activate);
        }

        private Bounds GetStageBounds()
        {
            var stage = Player.GetPlayer(PlayerIndex.Any)._runController._instantiatedStage;
            Bounds bounds = new Bounds();
            foreach (Renderer r in stage.GetComponentsInChildren<Renderer>())
            {
                // An empty Bounds has zero centre and size, so the first renderer replaces it
                // instead of being merged with it, which would stretch the box to include the
                // origin.
                if (bounds.center == Vector3.zero && bounds.size == Vector3.zero)
                    bounds = r.bounds;
                else
                    bounds.Encapsulate(r.bounds);
            }

            return bounds;
        }

        private Vector3 GetPointOnBezierCurve(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            // Cubic Bezier in Bernstein form: t=0 gives p0, t=1 gives p3, and t=0.5 weights the
            // points 1/8, 3/8, 3/8 and 1/8.
            float t2 = t * t;
            float t3 = t * t2;
            float oneMinusT = 1f - t;
            float oneMinusT2 = oneMinusT * oneMinusT;

            return oneMinusT * oneMinusT2 * p0 +
                   3f * oneMinusT2 * t * p1 +
                   3f * oneMinusT * t2 * p2 +
                   t3 * p3;
        }
    }
}
