/*
 * Slides maze floor tiles into moving holes; each ShiftInstructions entry drives one hole along
 * its command string. StartRoutine logs an error if the strings differ in length, waits for the
 * stage start, then runs ShiftFloors. Each round, GetFloor runs once per hole: it reads that
 * hole's command at the shared `_commandPos`, raycasts down onto the tile beside the hole in that
 * direction, moves the hole onto that tile's cell, and returns the tile so it can slide into the
 * old hole. After the last command every string is reversed and mirrored, so the next pass walks
 * the holes back.
 */
using Edelweiss.Coroutine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MazeFloorShifter : StageMechanic
{
    //===========================================================================
    //  Public nested classes
    //===========================================================================

    [System.Serializable]
    public class ShiftInstructions
    {
        /// <summary>
        /// The hole's cell in floor units relative to `_mazeCenter`: x maps to world X and y to
        /// world Z.
        /// </summary>
        public Vector2 _holePos;
        [TextArea]
        public string _commands;
    }

    //===========================================================================
    //  Public fields
    //===========================================================================

    public float             _shiftDuration;
    public float             _shiftDelay;
    public Vector3           _mazeCenter;
    public float             _floorSize;
    public int               _floorsPerRow;
    public ShiftInstructions[] _shiftInstructions;

    //===========================================================================
    //  Private fields
    //===========================================================================

    private int  _commandPos;

    private SafeCoroutine    _coroutine;

    //===========================================================================
    //  Monobehaviour methods
    //===========================================================================

    #region Others --------------------------------------------------------------

    private void Start()
    {
        _coroutine = this.StartSafeCoroutine(StartRoutine());
    }

    private IEnumerator StartRoutine()
    {
        int length = 0;
        foreach (ShiftInstructions i in _shiftInstructions)
        {
            int currentLength = i._commands.Length;
            // For lengths 4, 4, 5, the first entry sets 4 and the third logs the error; the loop
            // carries on either way.
            if (currentLength != length)
            {
                if (length == 0)
                {
                    length = currentLength;
                }
                else
                {
                    Debug.LogError("Instructions must all be the same length!");
                }
            }
        }

        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        yield return new WaitForStageStart(playerIndex);

        yield return this.StartSafeCoroutine(ShiftFloors());
    }

    private IEnumerator ShiftFloors()
    {
        List<FloorData> floorData = new List<FloorData>();

        while (true)
        {
            floorData.Clear();

            foreach (ShiftInstructions instructions in _shiftInstructions)
            {
                // Every hole reads its command at the same `_commandPos` before it is advanced, so
                // all holes act on the same step together.
                floorData.Add(GetFloor(instructions));                
            }

            _commandPos++;

            // Only the first entry's length decides the wrap, which is why the strings must match
            // in length.
            if (_commandPos >= _shiftInstructions[0]._commands.Length)
            {
                _commandPos = 0;

                foreach (ShiftInstructions instructions in _shiftInstructions)
                {
                    // After reversal, the next pass undoes every move in reverse order, returning
                    // each hole to the position it held when the pass began.
                    instructions._commands = Reverse(instructions._commands);
                }
            }


            float timer = 0f;
            while (timer < _shiftDuration)
            {
                timer = Mathf.Min(timer + Time.deltaTime, _shiftDuration);
                float value = timer / _shiftDuration;

                foreach (FloorData data in floorData)
                {
                    // Each tile slides one `_floorSize` from its start toward the old hole and
                    // lands in that cell when value reaches 1.
                    data._rigidbody.MovePosition(data._initPos + data._shiftDir * value * _floorSize);
                }

                yield return new WaitForFixedUpdate();
            }

            yield return new WaitForSecondsStageMechanic(this, _shiftDelay);
            // The extra fixed-update wait lets the last MovePosition land before the next round's
            // raycasts read tile positions.
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Describes one tile for a round: its body, the direction it slides (opposite to the hole's
    /// move), and its position before sliding.
    /// </summary>
    public class FloorData
    {
        public Rigidbody _rigidbody;
        public Vector3   _shiftDir;
        public Vector3   _initPos;
    }

    private FloorData GetFloor(ShiftInstructions instructions)
    {
        char instruction = instructions._commands[_commandPos];

        Vector3 shiftDir = Vector3.zero;

        switch (instruction)
        {
            case 'u': shiftDir = Vector3.forward; break;
            case 'd': shiftDir = Vector3.back;    break;
            case 'l': shiftDir = Vector3.left;    break;
            case 'r': shiftDir = Vector3.right;   break;
            default: Debug.LogError("Invalid instruction!"); break;
        }

        // The ray starts one floor step from the hole's cell, at `_mazeCenter.y` above the stage
        // base, and reaches 2 units down. For example, hole (1,0), `_floorSize` 2 and command 'r'
        // probe at `_mazeCenter.x` + 4.
        Physics.Raycast(GetComponentInParent<InstantiatedStage>()._basePosition + new Vector3(_mazeCenter.x + instructions._holePos.x * _floorSize, _mazeCenter.y, _mazeCenter.z + instructions._holePos.y * _floorSize) + shiftDir * _floorSize, Vector3.down, out RaycastHit hit, 2f);
        // The hole takes over the cell of the tile that is about to slide out of it.
        instructions._holePos += new Vector2(shiftDir.x, shiftDir.z);

        // The tile moves against `shiftDir`, into the cell the hole just left.
        return new FloorData() { _rigidbody = hit.transform.GetComponent<Rigidbody>(), _shiftDir = -shiftDir, _initPos = hit.transform.position };
    }

    private string Reverse(string command)
    {
        // Uses digits as temporary marks so r and l, and u and d, swap rather than overwrite each
        // other, and runs the commands backwards; "ru" becomes "dl".
        return new string(command.Replace('r', '1').Replace('l', '2').Replace('u', '3').Replace('d', '4').Replace('1', 'l').Replace('2', 'r').Replace('3', 'd').Replace('4', 'u').Reverse().ToArray());
    }


    #endregion

    #region Stage Mechanic -------------------------------------------------------

    protected override void PauseImplementation()
    {
        _coroutine.Pause();
    }

    protected override void ResumeImplementation()
    {
        _coroutine.Resume();
    }
    #endregion
}
