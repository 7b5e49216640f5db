/*
 * Casts a light beam along transform.up and opens a pair of walkways when the player is caught in
 * it. Each frame a raycast against the Lightblock layer shortens the beam to the first hit, and
 * that length is written to the material's _FadeDist. The player counts as seen when three things
 * hold: they are within the cone where the dot product is at least 0.95 (about 18°), they are
 * closer than the beam length, and no Lightblock lies between them and the light. A sighting
 * starts a 2 s routine that swings two walkways 45° in opposite directions and back again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Edelweiss.Coroutine;

public class Searchlight : StageMechanic
{
    public Rigidbody[] _walkways;

    float _fadeDist = 10f;

    Material _material;

    SafeCoroutine _walkwayRoutine;

    bool _walkwaysAreClosed = true;

    InstantiatedStage _instantiatedStage;

    IEnumerator Start()
    {
        // Keeps Update idle until the stage has started and _material has been fetched. Before
        // that point _material is still null.
        _paused = true;
        _instantiatedStage = GetComponentInParent<InstantiatedStage>();
        yield return new WaitForStageStart(_instantiatedStage._playerIndex);
        _paused = false;

        _material = GetComponent<MeshRenderer>().material;
        // The material's starting value becomes the maximum beam length. Update later overwrites
        // the shader value each frame, but this field keeps the maximum.
        _fadeDist = _material.GetFloat("_FadeDist");
    }

    void Update()
    {
        if (_paused)
            return;

        Ray ray = new Ray(transform.position, transform.up);

        float fade = _fadeDist;

        if (Physics.Raycast(ray, out RaycastHit hit, _fadeDist, LayerMask.GetMask("Lightblock")))
        {
            fade = hit.distance;
        }

        Vector3 dirToPlayer = Player.GetPlayer(_instantiatedStage._playerIndex).transform.position - transform.position;
        // The cone test uses normalized directions. The distance test compares squared lengths so
        // no square root is needed.
        if (Vector3.Dot(dirToPlayer.normalized, transform.up) >= 0.95f &&
            dirToPlayer.sqrMagnitude < fade * fade &&
            !Physics.Raycast(transform.position, dirToPlayer, dirToPlayer.magnitude, LayerMask.GetMask("Lightblock")))
            OpenWalkways();

        _material.SetFloat("_FadeDist", fade);
    }

    void OpenWalkways()
    {
        // The closed flag is cleared at the start of OpenWalkwaysRoutine and set again at its end.
        // Repeated sightings during a cycle therefore do not start overlapping routines.
        if (_walkwaysAreClosed)
            _walkwayRoutine = this.StartSafeCoroutine(OpenWalkwaysRoutine());
    }

    IEnumerator OpenWalkwaysRoutine()
    {
        _walkwaysAreClosed = false;

        // Only the first two walkways are used. The array needs at least two entries.
        Quaternion[] baseRots = new Quaternion[2];
        for (int i = 0; i < 2; i++)
        {
            baseRots[i] = _walkways[i].transform.rotation;
        }

        float timer = 0f;
        float duration = 2f;

        while (timer < duration)
        {
            timer = Mathf.Min(timer + Time.deltaTime, duration);

            float openPhase;

            // The routine runs in three phases: 0–0.5 s eases open, 0.5–1.5 s holds fully open,
            // and 1.5–2 s eases shut. At 1.75 s, openPhase is 1 - SmoothLerpAmount(0.5).
            if (timer < 0.5f)
                openPhase = MathHelper.SmoothLerpAmount(timer / 0.5f);
            else if (timer > 1.5f)
                openPhase = 1f - MathHelper.SmoothLerpAmount((timer - 1.5f) / 0.5f);
            else
                openPhase = 1f;

            for (int i = 0; i < 2; i++)
            {
                // The rotation is applied on top of the rotation captured at the start. Walkway 0
                // turns by -45° × openPhase about y and walkway 1 by +45° × openPhase.
                _walkways[i].MoveRotation(baseRots[i] * Quaternion.Euler(0f, 45f * openPhase * (i == 0 ? -1 : 1), 0f));
            }

            yield return new WaitForFixedUpdate();
        }

        _walkwaysAreClosed = true;
    }

    protected override void PauseImplementation()
    {
        if (_walkwayRoutine != null && _walkwayRoutine.IsRunning)
            _walkwayRoutine.Pause();
    }

    protected override void ResumeImplementation()
    {
        if (_walkwayRoutine != null && _walkwayRoutine.IsPaused)
            _walkwayRoutine.Resume();
    }
}
